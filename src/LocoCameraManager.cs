/*
 * Turns a camera rig from look input: x yaws the parent and y adds to the rig's pitch. At 200
 * degrees per second, input 1 held for 0.1 s turns 20 degrees.
 */
using UnityEngine;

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
