/*
 * Collects player input into public fields that other components read. Move turns a 2D input
 * vector into moveDirection on the XZ plane, and Jump sets jumpPressed. Every frame, Update passes
 * mouse movement to the child camera manager. Start selects the "PlayerNomal" action map in the
 * Game scene and "UnControl" in any other scene. Esc works only for the owner: it opens the
 * settings UI and asks the server for a power timestamp.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;

public class Player_Input : NetworkBehaviour
{
    private LocoCameraManager locoCameraManager;
    private PlayerInput playerInput;
    public  Vector3 moveDirection = Vector3.zero;
    public PlayerValue playerData;
    private PlayerAnimation playerAnimation;
    /// <summary>
    /// 幽灵视角的旋转方向
    /// </summary>
    public Vector2 rotateInput;
    /// <summary>
    /// 是否按下了跳跃按键 
    /// </summary>
    public bool jumpPressed = false;

    private void Awake()
    {
        locoCameraManager = GetComponentInChildren<LocoCameraManager>();
    }
    private void Start()
    {
        playerInput = GetComponent<PlayerInput>();
        playerAnimation = GetComponent<PlayerAnimation>();
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Loader.Scene.Game.ToString())
        {
            playerInput.SwitchCurrentActionMap("PlayerNomal");
            
        }else
        {
            playerInput.SwitchCurrentActionMap("UnControl");
        }
    }

    void Update()
    {
        rotateInput.x = Input.GetAxis("Mouse X");
        // Mouse Y is inverted, so moving the mouse up sends a negative value to the camera.
        rotateInput.y = Input.GetAxis("Mouse Y") * -1;
        locoCameraManager.SetRotateInputVector(rotateInput);
    }

    public void SetNomal()
    {
        if (playerInput)
            playerInput.SwitchCurrentActionMap("PlayerNomal");

    }

    #region Send Message Callback
    /// <summary>
    /// 移动
    /// </summary>
    /// <param name="callback"></param>
    public void Move(InputAction.CallbackContext callback)
    {
        Vector2 moveInput = callback.ReadValue<Vector2>();
        // Input y becomes z; pressing forward gives (0, 1), which becomes (0, 0, 1).
        moveDirection = new Vector3(moveInput.x, 0, moveInput.y);
    }


    /// <summary>
    /// 跳跃
    /// </summary>
    /// <param name="callback"></param>
    public void Jump(InputAction.CallbackContext callback)
    {
        // jumpPressed copies performed from each callback it receives, so a started or canceled
        // callback sets it back to false.
        jumpPressed = callback.performed;
    }

    /// <summary>
    /// esc
    /// </summary>
    /// <param name="callback"></param>
    public void Esc(InputAction.CallbackContext callback)
    {
        if (callback.performed)
        {
            if (!IsOwner)
                return;
            GameUI.Instance.ShowSetting();
            playerData.PowerServerRpc();//结束表演
            

        }
    }
    
    #endregion
}
