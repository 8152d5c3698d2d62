// Stand-in for the engine's network package (Unity.Netcode), for one process: this machine is the
// host, or a client whose server is elsewhere. RPCs are plain calls, network variables and lists live
// here (a list's values pass through their NetworkSerialize, as a client would receive them), and the
// host can have another machine's client connect or this client's link to its server drop. No sockets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode;

public class ServerRpcAttribute : Attribute { public bool RequireOwnership = true; }
public class ClientRpcAttribute : Attribute { }

public struct ServerRpcParams { public ServerRpcReceiveParams Receive; }
public struct ServerRpcReceiveParams
{
    public ulong SenderClientId => NetworkManager.Singleton ? NetworkManager.Singleton.LocalClientId : 0;
}
public struct ClientRpcParams { public ClientRpcSendParams Send; }
public struct ClientRpcSendParams { public IReadOnlyList<ulong> TargetClientIds; }

public enum NetworkVariableReadPermission { Everyone, Owner }
public enum NetworkVariableWritePermission { Server, Owner }

public class NetworkVariable<T>
{
    public delegate void OnValueChangedDelegate(T previousValue, T newValue);
    public OnValueChangedDelegate OnValueChanged;
    T value;
    public NetworkVariable(T value = default, NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone,
        NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server) { this.value = value; }
    public T Value
    {
        get => value;
        set
        {
            if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
            T previous = this.value;
            this.value = value;
            OnValueChanged?.Invoke(previous, value);
        }
    }
}

public interface IReaderWriter
{
    bool IsReader { get; }
    void SerializeValue<V>(ref V value);
}

public class BufferSerializer<T> where T : IReaderWriter
{
    readonly T readerWriter;
    public BufferSerializer(T readerWriter) { this.readerWriter = readerWriter; }
    public bool IsReader => readerWriter.IsReader;
    public void SerializeValue<V>(ref V value) => readerWriter.SerializeValue(ref value);
}

// Keeps what one NetworkSerialize writes, in order, for the next to read back.
public class ValueBuffer : IReaderWriter
{
    readonly List<object> values = new List<object>();
    int next;
    public bool IsReader { get; set; }
    public void SerializeValue<V>(ref V value)
    {
        if (IsReader) value = (V)values[next++];
        else values.Add(value);
    }
}

public interface INetworkSerializable
{
    void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter;
}

public struct NetworkListEvent<T> { public T Value; public int Index; }

public class NetworkList<T> : IEnumerable<T> where T : struct, IEquatable<T>, INetworkSerializable
{
    public delegate void OnListChangedDelegate(NetworkListEvent<T> changeEvent);
    public event OnListChangedDelegate OnListChanged;
    readonly List<T> list = new List<T>();
    public int Count => list.Count;
    public T this[int index]
    {
        get => list[index];
        set { list[index] = Received(value); Changed(index, list[index]); }
    }
    public void Add(T item) { list.Add(Received(item)); Changed(list.Count - 1, list[list.Count - 1]); }
    public void RemoveAt(int index) { T item = list[index]; list.RemoveAt(index); Changed(index, item); }
    void Changed(int index, T item) => OnListChanged?.Invoke(new NetworkListEvent<T> { Value = item, Index = index });

    static T Received(T value)
    {
        var buffer = new ValueBuffer();
        value.NetworkSerialize(new BufferSerializer<ValueBuffer>(buffer));
        buffer.IsReader = true;
        T received = default;
        received.NetworkSerialize(new BufferSerializer<ValueBuffer>(buffer));
        return received;
    }

    public IEnumerator<T> GetEnumerator() => list.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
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
    public bool IsListening { get; private set; }
    public ulong LocalClientId { get; set; }
    readonly List<ulong> clients = new List<ulong>();
    public IReadOnlyList<ulong> ConnectedClientsIds => clients;
    public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();
    ulong nextClientId = 1;

    private void Awake()
    {
        Singleton = this;
        DontDestroyOnLoad(gameObject);
    }
    private void OnDestroy() { if (Singleton == this) Singleton = null; }

    public bool StartHost()
    {
        IsServer = true;
        return Begin(ServerClientId);
    }

    // The server is elsewhere and gives this client the next id.
    public bool StartClient() => Begin(nextClientId++);

    bool Begin(ulong localClientId)
    {
        IsClient = IsListening = true;
        LocalClientId = localClientId;
        SpawnScene();
        Connect(localClientId);
        return true;
    }

    void Connect(ulong clientId)
    {
        clients.Add(clientId);
        OnClientConnectedCallback?.Invoke(clientId);
    }

    public void Shutdown()
    {
        IsServer = IsClient = IsListening = false;
        clients.Clear();
    }

    public void DisconnectClient(ulong clientId)
    {
        if (!IsServer || !clients.Remove(clientId)) return;
        foreach (var n in Engine.All<NetworkObject>().Where(n => n.IsPlayerObject && n.OwnerClientId == clientId)) Destroy(n.gameObject);
        OnClientDisconnectCallback?.Invoke(clientId);
    }

    // The host's part: another machine's client connects to this host.
    public ulong ConnectRemoteClient()
    {
        if (!IsServer) throw new InvalidOperationException("Only a running host takes connections");
        ulong clientId = nextClientId++;
        Connect(clientId);
        return clientId;
    }

    // The host's part: this client's link to its server ends.
    public void DropServerLink()
    {
        if (IsServer || !IsClient) throw new InvalidOperationException("Only a client has a link to a server");
        Shutdown();
        OnClientDisconnectCallback?.Invoke(ServerClientId);
    }

    internal void SpawnScene()
    {
        if (!IsListening) return;
        foreach (var n in Engine.All<NetworkObject>().Where(n => !n.IsSpawned)) n.Spawn();
    }
}

public class NetworkObject : MonoBehaviour
{
    public ulong OwnerClientId { get; private set; }
    public bool IsSpawned { get; private set; }
    public bool IsPlayerObject { get; private set; }

    public void Spawn(bool destroyWithScene = false)
    {
        IsSpawned = true;
        foreach (var b in gameObject.comps.OfType<NetworkBehaviour>().ToList()) Engine.Call(b, "OnNetworkSpawn");
    }

    public void SpawnAsPlayerObject(ulong clientId, bool destroyWithScene = false)
    {
        OwnerClientId = clientId;
        IsPlayerObject = true;
        Spawn(destroyWithScene);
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
