using UnityEngine;

/// <summary>
/// The player's camera, a child of the player: the mouse turns the player (yaw) and the camera (pitch).
/// </summary>
public class LocoCameraManager : MonoBehaviour
{
    [SerializeField] private float rotateSpeed = 200f;
    private float pitch;

    public void SetRotateInputVector(Vector2 rotateInput)
    {
        transform.parent.rotation = transform.parent.rotation * Quaternion.Euler(0f, rotateInput.x * rotateSpeed * Time.deltaTime, 0f);
        pitch += rotateInput.y * rotateSpeed * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
    }
}
