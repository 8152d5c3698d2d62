/*
 * Keeps the networked roster of players across scenes. The server adds a PlayerData entry for each
 * client that connects and removes it on disconnect, and every list change raises
 * OnPlayerDataNetworkListChanged. When the local client connects it sends its name and lobby
 * player id to the server, and body choices travel the same way. Both server RPCs find the
 * sender's entry and replace it through ChangePlayerData. The connect handlers are attached in
 * OnNetworkSpawn, so only connections made after the spawn are recorded.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;
using Unity.Services.Authentication;
using UnityEngine;

public class GameMultyPlayer : NetworkBehaviour
{
    /// <summary>
    /// Also sets the lobby capacity and the number of room slots.
    /// </summary>
    public const int MAX_PLAYER_AMOUNT = 4;

    public static GameMultyPlayer Instance { get; private set; }

    public event EventHandler OnPlayerDataNetworkListChanged;

    [SerializeField] private List<GameObject> playerBodyList;
    [SerializeField] private List<Avatar> playerAvatarList;

    /// <summary>
    /// Created in Awake. Entries are kept in connect order, so an entry's index is its room slot.
    /// </summary>
    private NetworkList<PlayerData> playerDataNetworkList;
    /// <summary>
    /// Stays "Player" until SetPlayerName is called.
    /// </summary>
    private string playerName = "Player";

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        playerDataNetworkList = new NetworkList<PlayerData>();
        playerDataNetworkList.OnListChanged += PlayerDataNetworkList_OnListChanged;
    }

    private void PlayerDataNetworkList_OnListChanged(NetworkListEvent<PlayerData> changeEvent)
    {
        OnPlayerDataNetworkListChanged?.Invoke(this, EventArgs.Empty);
    }

    public override void OnNetworkSpawn()
    {
        if (IsServer)
        {
            NetworkManager.OnClientConnectedCallback += NetworkManager_Server_OnClientConnectedCallback;
            NetworkManager.OnClientDisconnectCallback += NetworkManager_Server_OnClientDisconnectCallback;
        }
        NetworkManager.OnClientConnectedCallback += NetworkManager_Client_OnClientConnectedCallback;
    }

    public void StartHost()
    {
        NetworkManager.Singleton.StartHost();
    }

    public void StartClient()
    {
        NetworkManager.Singleton.StartClient();
    }

    private void NetworkManager_Server_OnClientConnectedCallback(ulong clientId)
    {
        // The team alternates on the count before the add: the first client (count 0) gets TeamA,
        // the second TeamB, the third TeamA. After a leave, for example from A,B down to one
        // entry, the next client gets TeamB.
        playerDataNetworkList.Add(new PlayerData
        {
            clientId = clientId,
            playerTeam = playerDataNetworkList.Count % 2 == 0 ? Team.TeamA : Team.TeamB,
        });
    }

    private void NetworkManager_Server_OnClientDisconnectCallback(ulong clientId)
    {
        int playerDataIndex = GetPlayerDataIndexFromClientId(clientId);
        if (playerDataIndex >= 0)
        {
            // Removing an entry shifts the later entries down, so their slot indices change.
            playerDataNetworkList.RemoveAt(playerDataIndex);
        }
    }

    private void NetworkManager_Client_OnClientConnectedCallback(ulong clientId)
    {
        // The callback fires for every connection, but only the local client's own connection
        // sends its info.
        if (clientId == NetworkManager.LocalClientId)
        {
            SetPlayerInfoServerRpc(GetPlayerName(), AuthenticationService.Instance.PlayerId);
        }
    }

    [ServerRpc(RequireOwnership = false)]
    private void SetPlayerInfoServerRpc(string playerName, string playerId, ServerRpcParams serverRpcParams = default)
    {
        ChangePlayerData(serverRpcParams.Receive.SenderClientId, playerData =>
        {
            playerData.playerName = playerName;
            playerData.playerId = playerId;
            return playerData;
        });
    }

    public void ChangePlayerBodyId(int bodyId)
    {
        ChangePlayerBodyIdServerRpc(bodyId);
    }

    [ServerRpc(RequireOwnership = false)]
    private void ChangePlayerBodyIdServerRpc(int bodyId, ServerRpcParams serverRpcParams = default)
    {
        ChangePlayerData(serverRpcParams.Receive.SenderClientId, playerData =>
        {
            playerData.bodyId = bodyId;
            return playerData;
        });
    }

    private void ChangePlayerData(ulong clientId, Func<PlayerData, PlayerData> change)
    {
        // A client whose server is elsewhere holds no list entry for itself.
        int playerDataIndex = GetPlayerDataIndexFromClientId(clientId);
        if (playerDataIndex >= 0)
        {
            // PlayerData is a struct, so change works on a copy. The result is written back
            // through the indexer, which also raises the change event.
            playerDataNetworkList[playerDataIndex] = change(playerDataNetworkList[playerDataIndex]);
        }
    }

    public void KickPlayer(ulong clientId)
    {
        NetworkManager.Singleton.DisconnectClient(clientId);
    }

    public string GetPlayerName()
    {
        return playerName;
    }

    public void SetPlayerName(string playerName)
    {
        this.playerName = playerName;
    }

    public PlayerData GetPlayerData()
    {
        return GetPlayerDataFromClientId(NetworkManager.Singleton.LocalClientId);
    }

    private int GetPlayerDataIndexFromClientId(ulong clientId)
    {
        for (int i = 0; i < playerDataNetworkList.Count; i++)
        {
            if (playerDataNetworkList[i].clientId == clientId)
                return i;
        }
        return -1;
    }

    public PlayerData GetPlayerDataFromClientId(ulong clientId)
    {
        int playerDataIndex = GetPlayerDataIndexFromClientId(clientId);
        // An unknown id gives a default PlayerData, whose clientId 0 is the same as the host's.
        return playerDataIndex < 0 ? default : playerDataNetworkList[playerDataIndex];
    }

    public PlayerData GetPlayerDataFromPlayerIndex(int playerIndex)
    {
        return playerDataNetworkList[playerIndex];
    }

    public bool IsPlayerIndexConnected(int playerIndex)
    {
        // Entries are packed from index 0, so slot i is filled when i is below Count. With 3
        // players, slot 3 is empty.
        return playerIndex < playerDataNetworkList.Count;
    }

    public GameObject GetPlayerOutLook(int bodyId)
    {
        // bodyId indexes the lists the scene builds, which have two entries each. An id outside
        // 0..1 throws ArgumentOutOfRangeException.
        return playerBodyList[bodyId];
    }

    public Avatar GetPlayerAvatar(int bodyId)
    {
        return playerAvatarList[bodyId];
    }
}
