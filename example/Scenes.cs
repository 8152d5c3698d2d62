// The scenes, with the fields and children their scripts use.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static partial class Program
{
    /// <summary>
    /// The ground's layer. PlayerMovement's groundMask uses the same index (1 &lt;&lt; 3 = 8), so
    /// CheckSphere finds the ground.
    /// </summary>
    const int GroundLayer = 3;

    /// <summary>
    /// Builds a scene's objects by name. The names match Loader.Scene's ToString values, and an
    /// unknown name builds nothing.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "Start")
        {
            Add<StartCleanUp>(Obj("StartCleanUp"));
            var title = Obj("NewStartUI");
            // After the object, Add takes field names and values in pairs.
            Add<NewStartUI>(title, "B_Start", Click("B_Start", title), "B_Quit", Click("B_Quit", title));
            return;
        }
        if (scene == "Lobby")
        {
            Network();
            var lobby = Obj("LobbyUI");
            var create = Obj("CreatLobbyUI", lobby);
            var container = Obj("LobbyContainer", lobby);
            var template = Obj("LobbyTemplate", container);
            Add<Button>(template);
            Add<LobbyListSingleUI>(template, "T_roomName", Label("T_roomName", template));
            // The arguments are evaluated left to right, so the CreatLobbyUI component and every
            // child exist before the LobbyUI component gets them.
            Add<LobbyUI>(lobby, "B_CreatLobby", Click("B_CreatLobby", lobby), "B_JoinLobby", Click("B_JoinLobby", lobby),
                "creatLobbyUI", Add<CreatLobbyUI>(create, "B_Create", Click("B_Create", create), "Input_LobbyName", Field("Input_LobbyName", create)),
                "B_JoinCode", Click("B_JoinCode", lobby), "Input_RoomCode", Field("Input_RoomCode", lobby),
                "Input_PlayerName", Field("Input_PlayerName", lobby), "lobbyContainer", container.transform, "lobbyTemplate", template.transform);
            return;
        }
        if (scene == "Room")
        {
            Add<RoomManager>(Obj("RoomManager"));
            Add<RoomCamera>(Obj("RoomCamera"));
            MainCamera();
            var room = Obj("RoomUI");
            Add<RoomUI>(room, "B_ready", Click("B_ready", room), "B_goStart", Click("B_goStart", room));
            var info = Obj("RoomInfo");
            Add<RoomInfo>(info, "T_RoomName", Label("T_RoomName", info), "T_RoomCode", Field("T_RoomCode", info));
            Add<CharacterSelectReady>(Obj("CharacterSelectReady"));
            HostDisconnect();
            // One slot per MAX_PLAYER_AMOUNT (4), 2 units apart on x: Slot3 is at x 6. Its camera
            // sits 1.5 up and 3 back.
            for (int i = 0; i < GameMultyPlayer.MAX_PLAYER_AMOUNT; i++)
            {
                var slot = Obj("Slot" + i, null, new Vector3(i * 2, 0, 0));
                var player = Obj("Player" + i, slot);
                var visual = Add<PlayerVisual>(player, "body", Obj("Body", player).transform);
                var value = Add<PlayerValue>(player, "maxFalling", -10f);
                Add<CharacterSelectPlayer>(slot, "characterIndex", i, "readyUi", Label("Ready" + i, player, "Ready").gameObject,
                    "playerObj", player, "characterCamera", Obj("Camera" + i, slot, new Vector3(0, 1.5f, -3)),
                    "B_kick", Click("B_kick" + i, player), "T_PlayerName", Label("T_PlayerName" + i, player),
                    "playerVisual", visual,
                    "playerAnimation", Add<PlayerAnimation>(player, "playerValue", value, "animator", Add<Animator>(player)));
            }
            // Two body buttons, ids 0 and 1, matching the two bodies and avatars built in Network.
            for (int i = 0; i < 2; i++)
            {
                var body = Obj("B_Body" + i);
                Add<Button>(body);
                Add<CharacterSelectButton>(body, "bodyId", i, "image", Add<Image>(body));
            }
            return;
        }
        if (scene == "Game")
        {
            bool running = Network();
            var ground = Obj("Ground", null, new Vector3(0, -0.5f, 0));
            (ground.transform.localScale, ground.layer) = (new Vector3(20, 1, 20), GroundLayer);
            Add<BoxCollider>(ground);
            // The spawn points at z -5 and 5 each get a Power component and a tag with their
            // team's name.
            foreach (var (team, z) in new[] { ("TeamASpawn", -5f), ("TeamBSpawn", 5f) })
                Add<Power>(Obj(team, null, new Vector3(0, 0, z))).gameObject.tag = team;
            MainCamera();
            var manager = Obj("GameManager");
            Add<NetworkObject>(manager);
            Add<GameManager>(manager, "playerPrefab", PlayerPrefab().transform);
            var gameUI = Obj("GameUI");
            var setting = Obj("SettingUI", gameUI);
            Add<SettingUI>(setting, "B_Leave", Click("B_Leave", setting), "B_Close", Click("B_Close", setting));
            // The settings panel starts hidden until GameUI.ShowSetting is called.
            setting.SetActive(false);
            Add<GameUI>(gameUI, "settingUI", setting);
            HostDisconnect();
            if (running) return;
            var start = Obj("StartUI");
            var warning = Engine.Prefab(Obj("P_Warring"));
            Label("T_Warring", warning);
            Add<StartUI>(start, "B_Host", Click("B_Host", start), "B_Client", Click("B_Client", start), "P_Warring", warning,
                "input_PlayerName", Field("Input_PlayerName", start));
        }
    }

    /// <summary>
    /// The network objects are built only once. Later scenes find the existing NetworkManager
    /// singleton and report whether it is listening.
    /// </summary>
    static bool Network()
    {
        if (NetworkManager.Singleton) return NetworkManager.Singleton.IsListening;
        Add<NetworkManager>(Obj("NetworkManager"));
        var multiplayer = Obj("GameMultyPlayer");
        Add<NetworkObject>(multiplayer);
        // Two body prefabs and two avatars, indexed by bodyId.
        Add<GameMultyPlayer>(multiplayer, "playerBodyList", new List<GameObject> { Engine.Prefab(Obj("Body0")), Engine.Prefab(Obj("Body1")) },
            "playerAvatarList", new List<Avatar> { new() { name = "Avatar0" }, new() { name = "Avatar1" } });
        Add<GameLobby>(Obj("GameLobby"));
        return false;
    }

    static GameObject PlayerPrefab()
    {
        var player = Engine.Prefab(Obj("Player"));
        var lean = Obj("Body", player);
        var nameUI = Obj("PlayerUI", player, new Vector3(0, 2.2f, 0));
        // The rig is the player's child, so LocoCameraManager's yaw turns the whole player while
        // its pitch stays on the rig.
        Add<LocoCameraManager>(Obj("CameraRig", player, new Vector3(0, 1.6f, 0)));
        Add<NetworkObject>(player);
        Add<CharacterController>(player);
        var value = Add<PlayerValue>(player, "playerUI", Add<PlayerUIManager>(nameUI, "T_nickName", Add<Text>(Obj("T_nickName", nameUI))),
            "playerVisual", Add<PlayerVisual>(player, "body", Obj("Outlook", lean).transform), "maxFalling", -10f);
        // The ground mask selects only GroundLayer: 1 << 3 = 8.
        Add<PlayerMovement>(player, "Haed", Obj("Haed", player), "Body", lean, "WholeBody", player, "groundMask", new LayerMask { value = 1 << GroundLayer },
            "groundCheck", Obj("GroundCheck", player).transform, "CcMoveSpeed", 0.1f);
        Add<Player_Input>(player, "playerData", value);
        Add<PlayerInput>(player);
        Add<PlayerAnimation>(player, "playerValue", value, "animator", Add<Animator>(player));
        return player;
    }

    static void MainCamera() => Add<Camera>(Obj("Main Camera", null, new Vector3(0, 5, -15))).gameObject.tag = "MainCamera";

    static void HostDisconnect()
    {
        var notice = Obj("HostDisconnectUI");
        Label("T_HostLeft", notice, "The host has left");
        Add<HostDisconnectUI>(notice, "B_BackToLobby", Click("B_BackToLobby", notice));
    }

    /// <summary>
    /// The position is local to the parent. With no parent, the object sits at the scene root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent ? parent.transform : null);
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// fields holds name and value pairs. The search walks base types, so private fields declared
    /// in a base class are found. A name that no class in the chain declares runs past object and
    /// throws NullReferenceException, and a value of the wrong type makes SetValue throw.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo f = null;
            for (var t = typeof(T); f == null; t = t.BaseType) f = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(c, fields[i + 1]);
        }
        return c;
    }

    static Button Click(string name, GameObject parent) => Add<Button>(Obj(name, parent));
    static TMP_InputField Field(string name, GameObject parent) => Add<TMP_InputField>(Obj(name, parent));
    /// <summary>
    /// Sets the label's text through Add's field pairs; the default is empty.
    /// </summary>
    static TextMeshProUGUI Label(string name, GameObject parent, string text = "") => Add<TextMeshProUGUI>(Obj(name, parent), "text", text);
}
