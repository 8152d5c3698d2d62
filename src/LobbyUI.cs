/*
 * Main lobby screen: buttons open the create panel, quick-join or join by the typed code, the name
 * field pushes each edit to GameMultyPlayer, and the lobby list is rebuilt from a hidden template
 * row whenever GameLobby raises OnLobbyListChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Services.Lobbies.Models;
using UnityEngine.UI;
using TMPro;

public class LobbyUI : MonoBehaviour
{
    [SerializeField] private Button B_CreatLobby;
    [SerializeField] private Button B_JoinLobby;
    [SerializeField] private CreatLobbyUI creatLobbyUI;
    [SerializeField] private Button B_JoinCode;
    [SerializeField] private TMP_InputField Input_RoomCode;
    [SerializeField] private TMP_InputField Input_PlayerName;
    [SerializeField] private Transform lobbyContainer;
    [SerializeField] private Transform lobbyTemplate;

    private void Awake()
    {
        B_CreatLobby.onClick.AddListener(() => {
            creatLobbyUI.Show();
        });

        B_JoinLobby.onClick.AddListener(() => {
            GameLobby.Instance.QuickJoin();
        });

        B_JoinCode.onClick.AddListener(() => {
            GameLobby.Instance.JoinWithCode(Input_RoomCode.text);
        });
        // Hidden in Awake, before Start's first rebuild, so the template itself never shows as a
        // lobby row.
        lobbyTemplate.gameObject.SetActive(false);
    }

    private void Start()
    {
        Input_PlayerName.text = GameMultyPlayer.Instance.GetPlayerName();

        Input_PlayerName.onValueChanged.AddListener((string newPlayerName) => {
            GameMultyPlayer.Instance.SetPlayerName(newPlayerName);
        });

        GameLobby.Instance.OnLobbyListChanged += GameLobby_OnLobbyListChanged;
        // An empty list just clears any rows already in the container until the first event
        // arrives.
        UpdateLobbyList(new List<Lobby>());
    }
    private void GameLobby_OnLobbyListChanged(object sender, GameLobby.OnLobbyListChangedEventArgs e)
    {
        UpdateLobbyList(e.lobbyList);
    }
    private void UpdateLobbyList(List<Lobby> lobbyList)
    {
        foreach (Transform child in lobbyContainer)
        {
            if (child == lobbyTemplate)
            {
                continue;
            }
            // Destroy is deferred to the end of the frame, so this loop still visits every child;
            // the template is kept so it can be cloned again.
            Destroy(child.gameObject);
        }
       
        foreach (Lobby lobby in lobbyList)
        {
            Transform lobbyTransform = Instantiate(lobbyTemplate, lobbyContainer);
            // Clones copy the template's inactive state, so each one must be switched on.
            lobbyTransform.gameObject.SetActive(true);
            lobbyTransform.GetComponent<LobbyListSingleUI>().SetLobby(lobby);
        }
    }
    private void OnDestroy()
    {
        // Stops GameLobby calling this handler after the UI is gone.
        GameLobby.Instance.OnLobbyListChanged -= GameLobby_OnLobbyListChanged;
    }
}
