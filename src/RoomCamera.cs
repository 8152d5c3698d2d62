/*
 * Singleton for the room camera. It turns the camera one of two ways depending on whether the
 * local client id is even or odd, and it tells callers whether a client id belongs to the local
 * client.
 */
using Unity.Netcode;
using UnityEngine;

public class RoomCamera : NetworkBehaviour
{
    [SerializeField] private PlayerData playerData;
    public static RoomCamera instance{ get; private set; }

    private void Awake()
    {
        instance=this;
    }

    private void Start()
    {
    }

    public void SetCameraTransfrom()
    {

        // Clients 0 and 2 get a yaw of 180 degrees, and client 1 gets 0.
        if (NetworkManager.Singleton.LocalClientId % 2 == 0)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    public bool IsLocalClient(ulong clientId)
    {
        if (clientId == NetworkManager.Singleton.LocalClientId)
        {
            return true;
        }
        return false;
    }
}
