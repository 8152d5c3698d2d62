public partial struct PlayerData
{
    /// <summary>
    /// Two entries are equal only when client, body, name, player id and team all match.
    /// </summary>
    public bool Equals(PlayerData other)
    {
        return clientId == other.clientId
            && bodyId == other.bodyId
            && playerName.Equals(other.playerName)
            && playerId.Equals(other.playerId)
            && playerTeam == other.playerTeam;
    }
}
