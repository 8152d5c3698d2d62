/*
 * Networked per-player state: team, nickname and a "power" value, each held in a NetworkVariable.
 * On spawn, the server copies the team from the player data list and the owner writes its
 * nickname; every copy shows that name and updates it on change. In the Game scene the body model
 * is applied from the player's bodyId. Falling to maxFalling or below calls
 * PlayerMovement.SetPlayerTransform. Power is set by a round trip: the owner calls PowerServerRpc,
 * the server sends its Time.time back to that client only, and the client stores it. When this
 * controller touches an enemy-team player whose power is larger, that player is logged as the
 * winner.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;


public class PlayerValue : NetworkBehaviour
{
    public NetworkVariable<Team> playerTeam = new NetworkVariable<Team>();
    [SerializeField] private PlayerUIManager playerUI;// 设置角色名字
    [SerializeField] private PlayerVisual playerVisual;
    private PlayerMovement playerMovement;
    private PlayerData playerData;
    [SerializeField] private TextMeshProUGUI T_NickName;
    public NetworkVariable<FixedString32Bytes> nickName
                            = new NetworkVariable<FixedString32Bytes>("",
                            NetworkVariableReadPermission.Everyone,
                            NetworkVariableWritePermission.Owner);
    [SerializeField] private float maxFalling;
    public Transform spawnPoint;//玩家生成的位置
    public NetworkVariable<float> power = new NetworkVariable<float>(0f,
                                            NetworkVariableReadPermission.Everyone,
                                            NetworkVariableWritePermission.Owner);
   

    private void Awake()
    {
        nickName.OnValueChanged += OnNickNameChang ;
    }

    private void Start()
    {
        // Outside the Game scene the method stops here, so playerData keeps its default and
        // playerMovement is never fetched.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != Loader.Scene.Game.ToString())
            return;
        
        playerData = GameMultyPlayer.Instance.GetPlayerDataFromClientId(OwnerClientId);
        
        Debug.Log($"PlayerData/BodyId: {playerData.bodyId}");
        playerVisual.SetPlayerOutLook(GameMultyPlayer.Instance.GetPlayerOutLook(playerData.bodyId));
        playerMovement = GetComponent<PlayerMovement>();

    }

    private void Update()
    {
        if (transform.position.y <= maxFalling)
        {
            playerMovement.SetPlayerTransform();
        }
    }

    public override void OnNetworkSpawn()
    {
        // playerTeam uses the default write permission, which lets only the server write it, so
        // the team is set here and then replicated to the clients.
        if (IsServer) playerTeam.Value = GameMultyPlayer.Instance.GetPlayerDataFromClientId(OwnerClientId).playerTeam;
        if (IsOwner)
        {
            // Only the owner writes its name.
            nickName.Value = GameManager.Instance.nickName;
        }
        // Every copy fills the name UI from the current value here; later changes arrive through
        // OnNickNameChang.
        playerUI.SetNameUI(nickName.Value);
    }

    public PlayerData GetPlayerData()
    {
        return playerData;
    }

    private void OnNickNameChang(FixedString32Bytes oldName,FixedString32Bytes newName)
    {
        Debug.Log($"Player name {oldName} change name to {newName}");
        playerUI.SetNameUI(newName);
        
    }

    [ServerRpc]
    public void PowerServerRpc()
    {
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }

        float gameTime=Time.time;
        Debug.Log($"Server get player {OwnerClientId} time request {gameTime}");
        // Targeting only OwnerClientId makes the reply run on the owner alone, which is the only
        // client allowed to write power.
        PowerClientRpc(gameTime,new ClientRpcParams
        {
            Send = new ClientRpcSendParams
            {
                TargetClientIds = new List<ulong>
                {
                    OwnerClientId
                }
            }
        });
       
    }

    [ClientRpc]
    public void PowerClientRpc(float gameTime, ClientRpcParams clientRpcParams)
    {
        if (NetworkManager == null || !NetworkManager.IsListening)
            return;

        // The stored value is the server's time when it handled the request; a request handled at
        // 42.5 seconds sets power to 42.5.
        power.Value = gameTime;
        
        Debug.Log($"Client get time {gameTime} from server {OwnerClientId}");
    }
    //哪一个玩家的时间小的那一方就失败

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        PlayerValue enemy = hit.gameObject.GetComponent<PlayerValue>();
        if (!enemy) { return; }
        if (enemy.playerTeam.Value.Equals(this.playerTeam.Value)) { return; }
        if (enemy.power.Value> this.power.Value)
        {
            Debug.Log($"{enemy.nickName.Value} win");
            return;
        }
    }
}
