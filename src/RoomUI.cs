/*
 * Room buttons: Ready marks the local player ready through CharacterSelectReady, and the other
 * button shuts down the NetworkManager and then loads the Start scene.
 */
using Unity.Netcode;

using UnityEngine;
using UnityEngine.UI;

public class RoomUI : MonoBehaviour
{
    [SerializeField] private Button B_ready;
    [SerializeField] private Button B_goStart;
    private void Awake()
    {
        B_ready.onClick.AddListener(() => {
            CharacterSelectReady.instance.SetPlayerReady();
        });

        B_goStart.onClick.AddListener(() => {
            NetworkManager.Singleton.Shutdown();
            Loader.Load(Loader.Scene.Start);

        });

    }
}
