/*
 * Publishes a static instance of the room manager. If no NetworkManager exists when the object
 * wakes, it loads the Lobby scene instead.
 */
using System.Collections.Generic;

using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;


public class RoomManager : NetworkBehaviour
{
    [SerializeField] private Transform playerPrefab;
    [SerializeField] private List<Transform> A_SpawnPoint=new List<Transform>();//A队的生成点
    [SerializeField] private List<Transform> B_SpawnPoint = new List<Transform>();//B队的生成点
    [SerializeField] private GameObject characterSelectReady;


    public static RoomManager instance { get; private set; }
    private void Awake()
    {

        instance = this;

        // Without a NetworkManager there is no network session to run the room, so the player is
        // sent back to the Lobby scene.
        if (NetworkManager.Singleton == null)
        {
            Loader.Load(Loader.Scene.Lobby);
        }
    }

    private void Start()
    {
    }


}
