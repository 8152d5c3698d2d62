/*
 * On waking, destroys the NetworkManager, GameMultyPlayer and GameLobby objects if they exist, so
 * none of them carry over into a new session.
 */
using Unity.Netcode;
using UnityEngine;


public class StartCleanUp : MonoBehaviour
{
    private void Awake()
    {
        if (NetworkManager.Singleton != null)
        {
            Destroy(NetworkManager.Singleton.gameObject);
        }
        if (GameMultyPlayer.Instance != null)
        {
            Destroy(GameMultyPlayer.Instance.gameObject);
        }
        if (GameLobby.Instance != null)
        {
            Destroy(GameLobby.Instance.gameObject);
        }
    }
}
