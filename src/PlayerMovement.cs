/*
 * Moves the owning client's character with a CharacterController: planar input from Player_Input,
 * hand-applied gravity and jumping, a sideways lean of Body, and animation updates through
 * PlayerAnimation. Non-owner instances skip Update. On network spawn, each instance moves to its
 * owner's team spawn point.
 */
using UnityEngine;
using Unity.Netcode;
using UnityEngine.InputSystem;
using Unity.Collections;
using static GameMultyPlayer;
using UnityEngine.SceneManagement;

public class PlayerMovement : NetworkBehaviour
{
    private Player_Input playerInput;
    private Rigidbody rb;
    private LocoCameraManager locoCamera;
    private CharacterController characterController;
    private PlayerAnimation playerAnimation;
    private PlayerValue playerValue;

    [Header("RotateData")]
    public GameObject Haed;
    public GameObject Body;
    public GameObject WholeBody;
    private Vector2 rotateInput;
    public float rotationSpeed_V = 200;
    public float rotationSpeed_H = 200;

    [Header("MoveData")]

    public float CcMoveSpeed = 10;
    public float rbMoveSpeed = 20;
    private Vector3 velocity;
    public float gravity = -9.81f;
    [Header("Jump")]
    public float jumpHeight = 3f;
    public bool isGrounded;
    public LayerMask groundMask;
    public float groundCheckDistance = 0.1f;
    public Transform groundCheck;
    [Header("Spawn")]
    public float spawnRange = 3;

    [Header("material")]
    public Material player;
    public Material enemy;
    // Start is called before the first frame update
    void Start()
    {
        playerInput = GetComponent<Player_Input>();
        rb = GetComponent<Rigidbody>();
        characterController = GetComponent<CharacterController>();     
        playerAnimation = GetComponent<PlayerAnimation>();
        playerValue = GetComponent<PlayerValue>();

        Haed.transform.localRotation = Quaternion.Euler(0f, 0, 0f);
    }

    public override void OnNetworkSpawn()
    {
        Debug.Log( "PlayerMovement Spawned");
        SetPlayerTransform();
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsOwner)
            return;

        isGrounded = Physics.CheckSphere(groundCheck.position, groundCheckDistance, groundMask);
        // While grounded and falling, fall speed resets to a small -2 instead of zero, so it does
        // not build up while standing, yet Move still presses down onto the ground.
        if (isGrounded && velocity.y < 0)
        {
            velocity.y = -2f;
        }

        //Move
        Vector3 moveVector = transform.forward * playerInput.moveDirection.z + transform.right * playerInput.moveDirection.x;
        // With the default CcMoveSpeed 10 and full input, the factor 50 gives 500 units per
        // second, scaled per frame by Time.deltaTime.
        characterController.Move(moveVector * CcMoveSpeed * 50 * Time.deltaTime);        

        //Rotate
        if (playerInput.moveDirection.x != 0)
        {
            Debug.Log(playerInput.moveDirection.x);
            // Lean is 50 degrees per unit of sideways input, e.g. x = -1 gives -50 degrees about
            // Y.
            Body.transform.localEulerAngles = new Vector3(0f, 50f * playerInput.moveDirection.x, 0);
            
        }
        else
        {
            Body.transform.localEulerAngles = new Vector3(0f, 0, 0);
        }

        playerAnimation.SetMoveAnimation(playerInput.moveDirection.x, playerInput.moveDirection.z); 

        velocity.y += gravity * Time.deltaTime;
        characterController.Move(velocity * Time.deltaTime);

        if (isGrounded && playerInput.jumpPressed)
        {
            // Takeoff speed from v = sqrt(2gh): jumpHeight 3 and gravity -9.81 give sqrt(58.86),
            // about 7.67. The vertical Move already ran this frame, so the jump first moves the
            // player next frame.
            velocity.y = Mathf.Sqrt(jumpHeight * -2f * gravity);
        }

        if ((characterController.collisionFlags & CollisionFlags.Sides) != 0)
        {
            Debug.Log("hit");
        }
        SetPlayerAnimation(isGrounded);
    }
    public void SetPlayerTransform()
    {
        Debug.Log("SetPlayerTransform");
        // TeamA spawns at TeamASpawn; every other team value spawns at TeamBSpawn.
        if (GameMultyPlayer.Instance.GetPlayerDataFromClientId(OwnerClientId).playerTeam == Team.TeamA)
        {
            // Needs a scene object tagged TeamASpawn that carries a Power component, and the team
            // check above needs GameMultyPlayer to hold PlayerData for OwnerClientId.
            Power power = GameObject.FindGameObjectWithTag("TeamASpawn").GetComponent<Power>();
            transform.position = power.GetSpawnPosition();
        }
        else
        {
            Power power = GameObject.FindGameObjectWithTag("TeamBSpawn").GetComponent<Power>();
            transform.position = power.GetSpawnPosition();
        }
    }

    private void SetPlayerAnimation(bool isGrounded)
    {
        // Jumping is true only on a frame where jump is pressed while grounded; every other frame,
        // mid-air ones included, resets it to false.
        if (playerInput.jumpPressed&&isGrounded)
        {
            Debug.Log("Jump");
            playerAnimation.SetJump();
        }
        else
        {
            Debug.Log("Landed");
            playerAnimation.SetLanded();
        }
    }
}
