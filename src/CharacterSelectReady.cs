/*
 * Tracks which clients have pressed ready in the room and starts the networked load of the Game
 * scene once every connected client is ready. SetPlayerReady sends the request to the server. The
 * server passes the sender's id to every client's ready set through the ClientRpc, which raises
 * OnReadyChanged, and then checks the connected list.
 */
using System;
using System.Collections.Generic;
using Unity.Netcode;

public class CharacterSelectReady : NetworkBehaviour
{
    public static CharacterSelectReady instance { get; private set; }

    public event EventHandler OnReadyChanged;

    private HashSet<ulong> readyClientIds = new HashSet<ulong>();

    private void Awake()
    {
        instance = this;
    }

    public void SetPlayerReady()
    {
        SetPlayerReadyServerRpc();
    }

    [ServerRpc(RequireOwnership = false)]
    private void SetPlayerReadyServerRpc(ServerRpcParams serverRpcParams = default)
    {
        SetPlayerReadyClientRpc(serverRpcParams.Receive.SenderClientId);

        // The match starts once every connected player is ready.
        foreach (ulong clientId in NetworkManager.Singleton.ConnectedClientsIds)
        {
            // Any connected client missing from the ready set stops the load. With no connected
            // clients the loop passes and the load starts.
            if (!IsPlayerReady(clientId))
                return;
        }
        Loader.LoadNetwork(Loader.Scene.Game);
    }

    [ClientRpc]
    private void SetPlayerReadyClientRpc(ulong clientId)
    {
        readyClientIds.Add(clientId);
        OnReadyChanged?.Invoke(this, EventArgs.Empty);
    }

    public bool IsPlayerReady(ulong clientId)
    {
        return readyClientIds.Contains(clientId);
    }
}
