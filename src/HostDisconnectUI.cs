/*
 * Shows a panel with a back-to-lobby button when the server's client disconnects. Start registers
 * the disconnect handler and then hides the panel, and OnDestroy removes that handler.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class HostDisconnectUI : MonoBehaviour
{
    [SerializeField] private Button B_BackToLobby;
    private void Awake()
    {
        B_BackToLobby.onClick.AddListener(() => {
            Loader.Load(Loader.Scene.Lobby);
        });
    }
    private void Start()
    {
        NetworkManager.Singleton.OnClientDisconnectCallback += NetworkManager_OnClientDisconnectCallback;
        Hide();
    }

    private void NetworkManager_OnClientDisconnectCallback(ulong clientId)
    {
        // Only the server's own client ID triggers the panel, so disconnects of other clients are
        // ignored.
        if (clientId == NetworkManager.ServerClientId)
        {
            Show();
        }
    }

    private void Show()
    {
        gameObject.SetActive(true);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        NetworkManager.Singleton.OnClientDisconnectCallback -= NetworkManager_OnClientDisconnectCallback;
    }
}
