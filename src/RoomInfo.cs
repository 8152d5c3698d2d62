/*
 * At start, fills the room screen with the name and join code of the lobby GameLobby currently
 * holds.
 */
using TMPro;
using Unity.Services.Lobbies.Models;
using UnityEngine;

public class RoomInfo : MonoBehaviour
{
    [SerializeField] private TMP_Text T_RoomName;
    [SerializeField] private TMP_InputField T_RoomCode;

    private void Start()
    {
        Lobby joinedLobby = GameLobby.Instance.GetRoom();
        T_RoomName.text = "Room Name: " + joinedLobby.Name;
        T_RoomCode.text = "Room Code: " + joinedLobby.LobbyCode;
    }

}
