// The engine's part for a console: builds the scenes, runs the frames, passes typed input.
using System;
using System.IO;
using System.Linq;
using TMPro;
using Unity.Netcode;
using Unity.Services.Lobbies;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Program
{
    /// <summary>
    /// Set by Act for a press-style action. After the command's frame it sends the matching release
    /// once, then Command clears it.
    /// </summary>
    static Action release;

    /// <summary>
    /// The first argument names the starting scene; with no argument the scene is "Start".
    /// </summary>
    public static void Main(string[] args) => Run(Console.In, args.Length > 0 ? args[0] : "Start");

    public static void Run(TextReader input, string scene)
    {
        Open(scene);
        // Reads one command per line until the input ends or Engine.quit is set.
        for (string line; !Engine.quit && (line = input.ReadLine()) != null;) Command(line);
    }

    public static void Open(string scene)
    {
        Engine.Reset();
        // Build is handed to the engine before the scene load, so the load can fill the scene by
        // name.
        Engine.build = Build;
        SceneManager.LoadScene(scene);
        Engine.EndFrame();
        Frame();
    }

    static void Frame()
    {
        Engine.Update();
        Engine.EndFrame();
    }

    public static void Command(string line, bool frame = true)
    {
        // Empty entries are dropped, so repeated spaces are harmless. Rest rejoins the words from
        // a given index with single spaces: "type Input_LobbyName My  Room" sets "My Room".
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string Rest(int from) => string.Join(" ", w.Skip(from));
        var network = NetworkManager.Singleton;
        try
        {
            switch (w.FirstOrDefault())
            {
                // A blank line returns before the frame code, so no frame runs.
                case null: return;
                case "click": Find<Button>(Rest(1)).onClick.Invoke(); break;
                case "type": Find<TMP_InputField>(w[1]).text = Rest(2); break;
                case "input": Act(w); break;
                case "mouse": (Input.axes["Mouse X"], Input.axes["Mouse Y"]) = (float.Parse(w[1]), float.Parse(w[2])); break;
                // The loop runs n-1 frames and the frame after the command adds one more, so "wait
                // 5" runs 5 frames. "wait 0" and "wait 1" each run one.
                case "wait": for (int i = 1; i < int.Parse(w[1]); i++) Frame(); break;
                case "show": Show(); break;
                case "lobby": Console.WriteLine($"Lobby {Rest(1)} published, code {LobbyService.Instance.Publish(Rest(1)).LobbyCode}"); break;
                case "connect": Console.WriteLine($"Client {network.ConnectRemoteClient()} connected"); break;
                case "drop": network.DropServerLink(); break;
                case "as":
                    // Client N's machine runs the command and the frame; loads and spawns stay the host's.
                    ulong host = network.LocalClientId;
                    network.LocalClientId = ulong.Parse(w[1]);
                    Command(Rest(2), false);
                    Engine.Update();
                    network.LocalClientId = host;
                    Engine.EndFrame();
                    break;
                default: Console.WriteLine($"Unknown command: {line}"); break;
            }
        }
        catch (Exception e) { Engine.Log(e); }
        if (!frame) return;
        // "as" has already run its own Update and EndFrame, and its inner command was called with
        // frame false, so no second frame runs here.
        if (w[0] != "as") Frame();
        // The release comes after the frame, so a pressed action is held through exactly one
        // frame.
        release?.Invoke();
        release = null;
    }

    /// <summary>
    /// Matches the object name or the first TMP_Text child's text, so a button can be clicked by
    /// its label. When nothing matches it throws ArgumentException.
    /// </summary>
    static T Find<T>(string name) where T : Component =>
        Engine.All<T>().FirstOrDefault(c => c.gameObject.name == name || c.GetComponentInChildren<TMP_Text>()?.text == name)
        ?? throw new ArgumentException($"No active {typeof(T).Name} {name}");

    static void Act(string[] w)
    {
        // Only the locally owned player object takes input, and only while its action map is
        // "PlayerNomal".
        var player = Engine.All<Player_Input>().FirstOrDefault(p => p.IsOwner && p.NetworkObject.IsPlayerObject);
        var playerInput = player ? player.GetComponent<PlayerInput>() : null;
        if (!playerInput || playerInput.currentActionMap?.name != "PlayerNomal")
            throw new InvalidOperationException($"No player takes {w[1]} now");
        // Binds the player method named by the second word. An unknown name makes CreateDelegate
        // throw, and Command logs the error.
        var action = (Action<InputAction.CallbackContext>)Delegate.CreateDelegate(typeof(Action<InputAction.CallbackContext>), player, w[1]);
        // Move takes two numbers as a vector, as in "input Move 0 1". Any other action is pressed
        // now and released after the frame through release.
        if (w[1] == "Move") action(new InputAction.CallbackContext(new Vector2(float.Parse(w[2]), float.Parse(w[3])), true));
        else
        {
            action(new InputAction.CallbackContext(null, true));
            release = () => action(new InputAction.CallbackContext(null, false));
        }
    }

    static void Show()
    {
        Console.WriteLine($"Scene {SceneManager.GetActiveScene().name}");
        foreach (var g in Engine.Objects())
        {
            int depth = 0;
            // Counts ancestors to indent each object two spaces per level.
            for (var t = g.transform.parent; t; t = t.parent) depth++;
            // Prints the first text found among TMP_Text, Text and TMP_InputField, quoted. Objects
            // with none print no text.
            string text = g.GetComponent<TMP_Text>()?.text ?? g.GetComponent<Text>()?.text ?? g.GetComponent<TMP_InputField>()?.text;
            Console.WriteLine($"{new string(' ', depth * 2)}{g.name} {g.transform.position} scale {g.transform.localScale}{(text == null ? "" : $" \"{text}\"")}");
        }
    }
}
