/*
 * Test mover: each frame it turns Player_Input.moveDirection into a world direction based on where
 * this object faces, then pushes the Rigidbody with a force scaled by moveSpeed and deltaTime.
 */
using TMPro;
using UnityEngine;

public class TeastMove : MonoBehaviour
{
    public Player_Input input;
    public float moveSpeed=30f;
    public Rigidbody rb;

    void Start()
    {
        input=GetComponent<Player_Input>();
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log(input.moveDirection);
        // A moveDirection of (1, 0, 1) gives forward plus right, a diagonal push.
        Vector3 moveDir = transform.forward * input.moveDirection.z
                                    + transform.right * input.moveDirection.x;
        TestMove(moveDir);
    }

    void TestMove(Vector3 moveDir)
    {
        rb.AddForce(moveDir*moveSpeed*Time.deltaTime,ForceMode.Force);
    }
}
