// Stand-in for the engine's network package (Unity.Netcode) in one process, host or client: RPCs are
// plain calls, list values pass through NetworkSerialize. No sockets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode;

public class ServerRpcAttribute : Attribute { public bool RequireOwnership = true; }
public class ClientRpcAttribute : Attribute { }
public struct ServerRpcParams { public ServerRpcReceiveParams Receive; }
/// <summary>
/// Returns the local client id, whereas Netcode fills this field on the server with the id of the
/// client that sent the RPC.
/// </summary>
public struct ServerRpcReceiveParams { public ulong SenderClientId => NetworkManager.Singleton ? NetworkManager.Singleton.LocalClientId : 0; }
public struct ClientRpcParams { public ClientRpcSendParams Send; }
public struct ClientRpcSendParams { public IReadOnlyList<ulong> TargetClientIds; }
public enum NetworkVariableReadPermission { Everyone, Owner }
public enum NetworkVariableWritePermission { Server, Owner }

public class NetworkVariable<T>
{
    public delegate void OnValueChangedDelegate(T previousValue, T newValue);
    public OnValueChangedDelegate OnValueChanged;
    T value;
    public NetworkVariable(T value = default, NetworkVariableReadPermission readPerm = default, NetworkVariableWritePermission writePerm = default) => this.value = value;
    public T Value
    {
        get => value;
        set
        {
            T previous = this.value;
            this.value = value;
            if (!EqualityComparer<T>.Default.Equals(previous, value)) OnValueChanged?.Invoke(previous, value);
        }
    }
}

public interface IReaderWriter { }
public struct ValueBuffer : IReaderWriter { }

public class BufferSerializer<T> where T : IReaderWriter
{
    readonly List<object> values = new();
    int next;
    public bool IsReader { get; internal set; }
    public void SerializeValue<V>(ref V value)
    {
        if (IsReader) value = (V)values[next++];
        else values.Add(value);
    }
}

public interface INetworkSerializable { void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter; }
/// <summary>
/// Carries no fields, whereas Netcode's event carries the change type, index and values.
/// </summary>
public struct NetworkListEvent<T> { }

public class NetworkList<T> where T : struct, IEquatable<T>, INetworkSerializable
{
    public event Action<NetworkListEvent<T>> OnListChanged;
    readonly List<T> list = new();
    public int Count => list.Count;
    public T this[int index] { get => list[index]; set { list[index] = Received(value); Changed(); } }
    public void Add(T item) { list.Add(Received(item)); Changed(); }
    public void RemoveAt(int index) { list.RemoveAt(index); Changed(); }
    void Changed() => OnListChanged?.Invoke(new NetworkListEvent<T>());

    static T Received(T value)
    {
        var buffer = new BufferSerializer<ValueBuffer>();
        value.NetworkSerialize(buffer);
        buffer.IsReader = true;
        T received = default;
        received.NetworkSerialize(buffer);
        return received;
    }
}

public class NetworkSceneManager
{
    public void LoadScene(string sceneName, LoadSceneMode loadSceneMode) => UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
}

public class NetworkManager : MonoBehaviour
{
    public const ulong ServerClientId = 0;
    public static NetworkManager Singleton { get; private set; }
    public event Action<ulong> OnClientConnectedCallback, OnClientDisconnectCallback;
    public bool IsServer { get; private set; }
    public bool IsClient { get; private set; }
    public bool IsListening => IsClient;
    public ulong LocalClientId { get; set; }
    readonly List<ulong> clients = new();
    public IReadOnlyList<ulong> ConnectedClientsIds => clients;
    public NetworkSceneManager SceneManager { get; } = new();
    ulong nextClientId = 1;

    private void Awake() => DontDestroyOnLoad((Singleton = this).gameObject);
    private void OnDestroy() { if (Singleton == this) Singleton = null; }

    public bool StartHost() => Begin(IsServer = true);
    public bool StartClient() => Begin(false);

    bool Begin(bool host)
    {
        IsClient = true;
        LocalClientId = host ? ServerClientId : nextClientId++;
        SpawnScene();
        return Connect(LocalClientId);
    }

    bool Connect(ulong clientId)
    {
        clients.Add(clientId);
        OnClientConnectedCallback?.Invoke(clientId);
        return true;
    }

    public void Shutdown()
    {
        IsServer = IsClient = false;
        clients.Clear();
    }

    public void DisconnectClient(ulong clientId)
    {
        // On a non-server this does nothing, whereas Netcode throws.
        if (!IsServer || !clients.Remove(clientId)) return;
        foreach (var n in Engine.All<NetworkObject>().Where(n => n.IsPlayerObject && n.OwnerClientId == clientId)) Destroy(n.gameObject);
        OnClientDisconnectCallback?.Invoke(clientId);
    }

    // The host's part: another machine connects, or this client loses its server.
    public ulong ConnectRemoteClient() => IsServer && Connect(nextClientId) ? nextClientId++ : throw new InvalidOperationException("No host is running");

    public void DropServerLink()
    {
        if (IsServer || !IsClient) throw new InvalidOperationException("No link to a server");
        Shutdown();
        OnClientDisconnectCallback?.Invoke(ServerClientId);
    }

    internal void SpawnScene()
    {
        if (IsListening) Engine.All<NetworkObject>().Where(n => !n.IsSpawned).ToList().ForEach(n => n.Spawn());
    }
}

public class NetworkObject : MonoBehaviour
{
    public ulong OwnerClientId { get; private set; }
    public bool IsSpawned { get; private set; }
    public bool IsPlayerObject { get; private set; }

    public void Spawn()
    {
        IsSpawned = true;
        foreach (var b in gameObject.comps.OfType<NetworkBehaviour>().ToList()) Engine.Call(b, "OnNetworkSpawn");
    }

    /// <summary>
    /// destroyWithScene is ignored, whereas in Netcode it decides whether a scene change destroys
    /// the object.
    /// </summary>
    public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false)
    {
        (OwnerClientId, IsPlayerObject) = (clientId, true);
        Spawn();
    }
}

public class NetworkBehaviour : MonoBehaviour
{
    public NetworkManager NetworkManager => NetworkManager.Singleton;
    public NetworkObject NetworkObject => GetComponent<NetworkObject>();
    public ulong OwnerClientId => NetworkObject ? NetworkObject.OwnerClientId : NetworkManager.ServerClientId;
    public bool IsOwner => NetworkManager && OwnerClientId == NetworkManager.LocalClientId;
    public bool IsServer => NetworkManager && NetworkManager.IsServer;
    public virtual void OnNetworkSpawn() { }
}
