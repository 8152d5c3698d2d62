/*
 * Shows the player in one fixed slot, characterIndex, of the character-select room. UpdatePlayer
 * runs on start and whenever the networked player list or any ready state changes. It looks up the
 * slot's player data and, if that player is connected, activates the model and sets the ready
 * marker, name, body appearance and animation avatar; if not, it hides the model. When the slot
 * belongs to the local client, the main camera is moved to this slot's camera point. The kick
 * button removes the slot's player from the lobby and from GameMultyPlayer.
 */
using System;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterSelectPlayer : MonoBehaviour
{
    [SerializeField] private int characterIndex;//多少号位置的玩家
    [SerializeField] private GameObject readyUi;
    [SerializeField] private GameObject playerObj;
    [SerializeField] private GameObject characterCamera;
    [SerializeField] private Button B_kick;
    [SerializeField] private TextMeshProUGUI T_PlayerName;
    [SerializeField] private PlayerVisual playerVisual;
    [SerializeField] private PlayerAnimation playerAnimation;

    private void Awake()
    {
        B_kick.onClick.AddListener(() =>
        {
            PlayerData p = GameMultyPlayer.Instance.GetPlayerDataFromPlayerIndex(characterIndex);
            // The lobby is given the player id as a string, then GameMultyPlayer is given the same
            // player's client id.
            GameLobby.Instance.KickPlayer(p.playerId.ToString());
            GameMultyPlayer.Instance.KickPlayer(p.clientId);
        });
    }

    private void Start()
    {
        GameMultyPlayer.Instance.OnPlayerDataNetworkListChanged += GameMultyPlayer_OnPlayersDataNetworkListChanged;
        CharacterSelectReady.instance.OnReadyChanged += CharacterSelectReady_OnReadyChanged;
        UpdatePlayer();
    }

    private void CharacterSelectReady_OnReadyChanged(object sender, EventArgs e)
    {
        UpdatePlayer();
    }

    private void GameMultyPlayer_OnPlayersDataNetworkListChanged(object sender, EventArgs e)
    {
        UpdatePlayer();
    }

    /// <summary>
    /// 刷新角色信息
    /// </summary>
    private void UpdatePlayer()
    {
        if (GameMultyPlayer.Instance.IsPlayerIndexConnected(characterIndex))//判断这个ID的玩家是否存在
        {
            Show();
            PlayerData playerData = GameMultyPlayer.Instance.GetPlayerDataFromPlayerIndex(characterIndex);//按照ID获取玩家
            readyUi.SetActive(CharacterSelectReady.instance.IsPlayerReady(playerData.clientId));//如果该玩家已经点击开始，开始状态的UI状态变为激活
            T_PlayerName.text = playerData.playerName.ToString();//设置名字
            // The body model and the animator avatar are both looked up from the same bodyId, so
            // they change together when a player picks another character.
            playerVisual.SetPlayerOutLook(GameMultyPlayer.Instance.GetPlayerOutLook(playerData.bodyId), characterIndex);//设置外貌
            playerAnimation.SetPlayerAvatar(GameMultyPlayer.Instance.GetPlayerAvatar(playerData.bodyId), characterIndex);
            playerAnimation.SetApplyRootMotion(true);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// 设置角色active
    /// </summary>
    private void Show()
    {
        playerObj.SetActive(true);//角色
        // Only the local player's own slot moves the camera, so each client views the room from
        // its own character's camera point.
        if(RoomCamera.instance.IsLocalClient(GameMultyPlayer.Instance.GetPlayerDataFromPlayerIndex(characterIndex).clientId))
        {
            Camera.main.transform.position = characterCamera.transform.position;
            Camera.main.transform.rotation = characterCamera.transform.rotation;
        }
    }

    /// <summary>
    /// 角色UI隐藏
    /// </summary>
    private void Hide()
    {
        playerObj.SetActive(false);
    }

    private void OnDestroy()
    {
        GameMultyPlayer.Instance.OnPlayerDataNetworkListChanged -= GameMultyPlayer_OnPlayersDataNetworkListChanged;
    }
}
