/*
 * Keeps the player's link to the lobby service. After anonymous sign-in it polls the lobby list
 * every three seconds while the player is in no lobby, and it creates, joins and leaves lobbies.
 * Creating a lobby starts the network host and loads Room over the network, while joining starts a
 * client. The joined lobby is the shared state: it stops the polling, GetRoom returns it and
 * LeaveLobby clears it. When a service call fails with a lobby error, the error is logged and
 * joinedLobby stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;

public class GameLobby : MonoBehaviour
{
    private const float LIST_LOBBIES_TIMER_MAX = 3f;

    public static GameLobby Instance { get; private set; }

    public event EventHandler<OnLobbyListChangedEventArgs> OnLobbyListChanged;
    public class OnLobbyListChangedEventArgs : EventArgs
    {
        public List<Lobby> lobbyList;
    }

    private Lobby joinedLobby;
    /// <summary>
    /// Counts down in seconds. It starts at 0, so the first query goes out on the first signed-in
    /// frame.
    /// </summary>
    private float listLobbiesTimer;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // The sign-in is not awaited here. Update checks IsSignedIn, so no query is sent before
        // sign-in completes.
        InitializeUnityAuthentication();
    }

    private async void InitializeUnityAuthentication()
    {
        await UnityServices.InitializeAsync();
        await AuthenticationService.Instance.SignInAnonymouslyAsync();
    }

    private void Update()
    {
        // The list is refreshed only while the player is in no lobby.
        if (joinedLobby != null || !AuthenticationService.Instance.IsSignedIn)
            return;
        listLobbiesTimer -= Time.deltaTime;
        if (listLobbiesTimer <= 0f)
        {
            listLobbiesTimer = LIST_LOBBIES_TIMER_MAX;
            ListLobbies();
        }
    }

    private async void ListLobbies()
    {
        try
        {
            QueryResponse queryResponse = await LobbyService.Instance.QueryLobbiesAsync();
            OnLobbyListChanged?.Invoke(this, new OnLobbyListChangedEventArgs { lobbyList = queryResponse.Results });
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public async void CreateLobby(string lobbyName)
    {
        try
        {
            // The lobby's capacity is MAX_PLAYER_AMOUNT (4), the same count as the room's slots.
            joinedLobby = await LobbyService.Instance.CreateLobbyAsync(lobbyName, GameMultyPlayer.MAX_PLAYER_AMOUNT);
            GameMultyPlayer.Instance.StartHost();
            Loader.LoadNetwork(Loader.Scene.Room);
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public void QuickJoin()
    {
        // Each join kind passes a factory for its service call, so all of them share the same
        // error handling and start the client only after the lobby join succeeds.
        Join(() => LobbyService.Instance.QuickJoinLobbyAsync());
    }

    public void JoinWithCode(string lobbyCode)
    {
        Join(() => LobbyService.Instance.JoinLobbyByCodeAsync(lobbyCode));
    }

    public void JoinWithId(string lobbyId)
    {
        Join(() => LobbyService.Instance.JoinLobbyByIdAsync(lobbyId));
    }

    private async void Join(Func<Task<Lobby>> joinLobby)
    {
        try
        {
            joinedLobby = await joinLobby();
            GameMultyPlayer.Instance.StartClient();
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }

    public Lobby GetRoom()
    {
        return joinedLobby;
    }

    public void LeaveLobby()
    {
        // KickPlayer reads joinedLobby.Id before its first await, so clearing joinedLobby on the
        // next line does not affect the removal that is under way.
        KickPlayer(AuthenticationService.Instance.PlayerId);
        joinedLobby = null;
    }

    public async void KickPlayer(string playerId)
    {
        if (joinedLobby == null)
            return;
        try
        {
            await LobbyService.Instance.RemovePlayerAsync(joinedLobby.Id, playerId);
        }
        catch (LobbyServiceException e)
        {
            Debug.Log(e);
        }
    }
}
