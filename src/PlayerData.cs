/*
 * Per-player record sent over the network: client id, body id, name, id and team. NetworkSerialize
 * reads and writes the fields in this fixed order, the same on both ends.
 */
using System;
using UnityEngine;
using Unity.Collections;
using Unity.Netcode;

public partial struct PlayerData : IEquatable<PlayerData> , INetworkSerializable
{
    public ulong clientId;
    public int bodyId;
    public FixedString64Bytes playerName;
    public FixedString64Bytes playerId;
    public Team playerTeam;
    public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
    {
        serializer.SerializeValue(ref clientId);
        serializer.SerializeValue(ref bodyId);
        serializer.SerializeValue(ref playerName);
        serializer.SerializeValue(ref playerId);
        serializer.SerializeValue(ref playerTeam);
    }
}
