/*
 * One lobby-list row: SetLobby stores the lobby and shows its name, and clicking the row's Button
 * joins that lobby by its Id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Unity.Services.Lobbies.Models;

public class LobbyListSingleUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI T_roomName;
    Lobby lobby;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => {
            GameLobby.Instance.JoinWithId(lobby.Id);
        });
    }
    public void SetLobby(Lobby lobby)
    {
        this.lobby = lobby;
        T_roomName.text = lobby.Name;
    }
}
