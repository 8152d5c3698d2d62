/*
 * When the game's manager spawns on the network, the server creates one player from playerPrefab
 * for each client. Clients that are already connected get theirs at once, and later ones get
 * theirs through the connect callback. Awake also copies the local player's name.
 */
using Unity.Netcode;
using UnityEngine;

public class GameManager : NetworkBehaviour
{
    public static GameManager Instance { get; private set; }

    [SerializeField] private Transform playerPrefab;

    public string nickName;

    private void Awake()
    {
        Instance = this;
        nickName = GameMultyPlayer.Instance.GetPlayerName();
    }

    public override void OnNetworkSpawn()
    {
        if (!IsServer)
            return;
        foreach (ulong clientId in NetworkManager.Singleton.ConnectedClientsIds)
        {
            SpawnPlayer(clientId);
        }
        NetworkManager.Singleton.OnClientConnectedCallback += SpawnPlayer;
    }

    private void SpawnPlayer(ulong clientId)
    {
        Transform playerTransform = Instantiate(playerPrefab);
        playerTransform.GetComponent<NetworkObject>().SpawnAsPlayerObject(clientId, true);
    }
}
