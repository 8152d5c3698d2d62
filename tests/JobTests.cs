using System;
using System.IO;
using System.Linq;
using TMPro;
using Unity.Netcode;
using Unity.Services.Authentication;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    const string CreateLobby = "click B_CreatLobby; type Input_LobbyName Fun; click B_Create";
    const string DirectHost = "type Input_PlayerName Ann; click B_Host";
    static NetworkManager Net => NetworkManager.Singleton;
    static string Scene => SceneManager.GetActiveScene().name;
    static GameObject Find(string name) => Engine.Objects().FirstOrDefault(g => g.name == name);
    static string Text(string name) => Find(name).GetComponentInChildren<TMP_Text>()?.text ?? Find(name).GetComponent<TMP_InputField>().text;
    static string[] Slots => Engine.All<PlayerVisual>().Select(v => v.gameObject.name).ToArray();
    static PlayerValue[] Players => Engine.All<PlayerValue>().ToArray();
    static string BodyIn(string slot) => Find(slot).transform.GetChild(0).GetChild(0).gameObject.name;

    // Opens the scene if named, types the commands; returns what they print.
    static string Do(string commands, string scene = null)
    {
        if (scene != null) Program.Open(scene);
        var output = new StringWriter();
        Console.SetOut(output);
        foreach (var line in commands.Split("; ")) Program.Command(line);
        return output.ToString();
    }

    [Fact]
    public void TitleRestoresTimeQuitsAndOpensLobby()
    {
        Time.timeScale = 0f;
        Do("click B_Quit", "Start");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Engine.quit);
        Do("click B_Start", "Start");
        Assert.Equal("Lobby", Scene);
    }

    [Fact]
    public void BackAtTitleTheNetworkObjectsAreNew()
    {
        Do(CreateLobby, "Lobby");
        var old = new UnityEngine.Object[] { Net, GameMultyPlayer.Instance, GameLobby.Instance };
        var (lobby, playerId) = (GameLobby.Instance.GetRoom(), AuthenticationService.Instance.PlayerId);
        Do("click B_ready; input Esc; click B_Leave");
        Assert.All(old, o => Assert.True(o == null));
        Assert.Empty(lobby.Players);
        Do("click B_Start");
        Assert.True(Net && GameMultyPlayer.Instance);
        Assert.NotEqual(playerId, AuthenticationService.Instance.PlayerId);
    }

    [Fact]
    public void LobbyNameFieldShowsAndSetsThePlayerName()
    {
        Do("", "Lobby");
        Assert.Equal(GameMultyPlayer.Instance.GetPlayerName(), Text("Input_PlayerName"));
        Do("type Input_PlayerName Ann; " + CreateLobby);
        Assert.Equal("Ann", Text("T_PlayerName0"));
    }

    [Fact]
    public void CreatingALobbyOpensItsRoomWithTheHostInTheFirstSlot()
    {
        Assert.Contains("No active Button B_Create", Do("click B_Create", "Lobby"));
        Do(CreateLobby);
        Assert.Equal("Room Name: Fun", Text("T_RoomName"));
        Assert.Equal("Room Code: " + GameLobby.Instance.GetRoom().LobbyCode, Text("T_RoomCode"));
        Assert.Equal(new[] { "Player0" }, Slots);
    }

    [Fact]
    public void PublishedLobbiesAreListedAndJoinedById()
    {
        Do("lobby Alpha; lobby Beta; wait 150; wait 150", "Lobby");
        Assert.Equal(new[] { "Alpha", "Beta" }, Engine.All<LobbyListSingleUI>().Select(e => e.GetComponentInChildren<TMP_Text>().text));
        Do("click Beta");
        Assert.Equal("Beta", GameLobby.Instance.GetRoom().Name);
        Assert.True(Net.IsClient);
    }

    [Fact]
    public void QuickJoinJoinsAnOpenLobbyOrStays()
    {
        Assert.Contains("No open lobby", Do("click B_JoinLobby", "Lobby"));
        Assert.False(Net.IsListening);
        Do("lobby Alpha; click B_JoinLobby");
        Assert.Equal("Alpha", GameLobby.Instance.GetRoom().Name);
        Assert.True(Net.IsClient);
    }

    [Fact]
    public void JoinByCodeJoinsThatLobbyOrStays()
    {
        string code = Do("lobby Alpha", "Lobby").Trim().Split(' ').Last();
        Assert.Contains("No lobby has the code 'WRONG'", Do("type Input_RoomCode WRONG; click B_JoinCode"));
        Do($"type Input_RoomCode {code}; click B_JoinCode");
        Assert.Equal(code, GameLobby.Instance.GetRoom().LobbyCode);
        Assert.True(Net.IsClient);
    }

    [Fact]
    public void EachConnectedPlayerStandsInItsSlot()
    {
        Do(CreateLobby + "; connect", "Lobby");
        Assert.Equal(new[] { "Player0", "Player1" }, Slots);
        Assert.Equal("Body0(Clone)", BodyIn("Player1"));
        Assert.Equal(Find("Camera0").transform.position, Camera.main.transform.position);
    }

    [Fact]
    public void ABodyButtonDressesTheLocalPlayerAndGrows()
    {
        Do(CreateLobby + "; click B_Body1", "Lobby");
        Assert.Equal("Body1(Clone)", BodyIn("Player0"));
        Assert.Equal(new[] { 1f, 1.5f }, new[] { "B_Body0", "B_Body1" }.Select(b => Find(b).transform.localScale.x));
    }

    [Fact]
    public void WhenAllAreReadyTheMatchStarts()
    {
        Do(CreateLobby + "; connect; click B_ready", "Lobby");
        Assert.NotNull(Find("Ready0"));
        Do("as 1 click B_ready");
        Assert.Equal("Game", Scene);
        Assert.Equal(new ulong[] { 0, 1 }, Players.Select(p => p.OwnerClientId));
    }

    [Fact]
    public void KickingAPlayerEmptiesItsSlot()
    {
        Do(CreateLobby + "; connect; click B_kick1", "Lobby");
        Assert.Equal(new[] { "Player0" }, Slots);
        Assert.Null(Find("HostDisconnectUI"));
    }

    [Fact]
    public void BackShutsTheNetworkDownAndOpensTitle()
    {
        Do(CreateLobby, "Lobby");
        var network = Net;
        Do("click B_goStart");
        Assert.False(network.IsListening);
        Assert.True(network == null);
    }

    [Fact]
    public void AClientWhoseHostLeftIsToldAndGoesToLobby()
    {
        Do("type Input_PlayerName Ann; click B_Client", "Game");
        Assert.Null(Find("HostDisconnectUI"));
        Do("drop");
        Assert.NotNull(Find("HostDisconnectUI"));
        Do("click B_BackToLobby");
        Assert.Equal("Lobby", Scene);
    }

    [Fact]
    public void ARoomWithoutNetworkSendsToLobby()
    {
        Do("", "Room");
        Assert.Equal("Lobby", Scene);
    }

    [Fact]
    public void DirectStartChecksTheNickname()
    {
        Do("click B_Host", "Game");
        Assert.Equal("Please enter anick name", Text("P_Warring(Clone)"));
        Do("wait 150; click B_Client");
        Assert.Equal("Please enter nick name", Text("P_Warring(Clone)"));
        Do("wait 150; type Input_PlayerName 1234567890123456789012345678901234; click B_Host");
        Assert.Equal("Please shorten your name", Text("P_Warring(Clone)"));
        Do("wait 150; " + DirectHost);
        Assert.Equal("Ann", GameManager.Instance.nickName);
        Assert.Null(Find("StartUI"));
    }

    [Fact]
    public void PlayersSpawnOnTheirTeamsPointWearingTheirBodyAndName()
    {
        Do(DirectHost + "; connect", "Game");
        Assert.Equal(new[] { Team.TeamA, Team.TeamB }, Players.Select(p => p.playerTeam.Value));
        Assert.InRange(Players[1].transform.position.z, 2f, 8f);
        Assert.Equal("Ann", Players[0].GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal("Body0(Clone)", Players[0].transform.GetChild(0).GetChild(0).GetChild(0).gameObject.name);
    }

    [Fact]
    public void MoveLeansAndJumpLands()
    {
        Do(DirectHost + "; connect", "Game");
        float other = Players[1].transform.position.x;
        Do("as 1 input Move 1 0");
        Assert.Equal(other + 0.1f, Players[1].transform.position.x, 3);
        var player = Players[0].GetComponent<PlayerMovement>();
        float x = player.transform.position.x;
        Do("input Move 1 0");
        Assert.Equal(x + 0.1f, player.transform.position.x, 3);
        Assert.Equal(Quaternion.Euler(0, 50, 0).y, player.Body.transform.localRotation.y, 3);
        Do("input Move 0 0; input Jump");
        Assert.True(player.GetComponent<Animator>().GetBool("Jumping"));
        Do("wait 10");
        Assert.True(player.transform.position.y > 0.5f);
        Do("wait 100");
        Assert.Equal(0f, player.transform.position.y);
    }

    [Fact]
    public void MouseTurnsThePlayerAndItsCamera()
    {
        Do(DirectHost, "Game");
        float x = Players[0].transform.position.x;
        Do("mouse 22.5 1; mouse 0 0; input Move 0 1");
        Assert.Equal(x + 0.1f, Players[0].transform.position.x, 3);
        Assert.NotEqual(0f, Players[0].GetComponentInChildren<LocoCameraManager>().transform.localRotation.x);
    }

    [Fact]
    public void APlayerWhoFallsOffReturnsToItsSpawn()
    {
        Do(DirectHost, "Game");
        Players[0].transform.position = new Vector3(9.9f, 0, 0);
        Do("input Move 1 0; wait 20; input Move 0 0; wait 80");
        Assert.InRange(Players[0].transform.position.z, -8f, -2f);
    }

    [Fact]
    public void EscOpensSettingsAndCloseLocksTheCursor()
    {
        Do(DirectHost + "; wait 10; input Esc", "Game");
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        Assert.Equal(Time.time, Players[0].power.Value, 1);
        Do("click B_Close");
        Assert.Null(Find("SettingUI"));
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void OnlyAnEnemyWithMorePowerWins()
    {
        Do(DirectHost + "; connect; connect", "Game");
        var players = Players;
        players[1].nickName.Value = "Bo";
        Do("input Esc; as 1 input Esc");
        void InFront(int i, int away) => (players[away].transform.position, players[i].transform.position) = (new Vector3(9, 0, 0), players[0].transform.position + new Vector3(0, 0, 1.05f));
        InFront(1, 2);
        Assert.Contains("Bo win", Do("input Move 0 1"));
        InFront(2, 1);
        Assert.DoesNotContain("win", Do("wait 2"));
        InFront(1, 2);
        Assert.DoesNotContain("win", Do("input Esc; wait 2"));
    }

    [Fact]
    public void TestMoverMovesAlongItsFacing()
    {
        Do("", "Start");
        var mover = new GameObject("Mover");
        new GameObject("Camera").AddComponent<LocoCameraManager>().transform.SetParent(mover.transform);
        mover.transform.rotation = Quaternion.Euler(0, 90, 0);
        mover.AddComponent<PlayerInput>();
        mover.AddComponent<Rigidbody>();
        mover.AddComponent<Player_Input>().Move(new InputAction.CallbackContext(new Vector2(0, 1), true));
        mover.AddComponent<TeastMove>();
        Do("wait 10");
        Assert.True(mover.transform.position.x > 0.5f);
    }
}
