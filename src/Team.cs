/// <summary>
/// Names the two sides a player can belong to.
/// </summary>
public enum Team
{
    TeamA,
    TeamB
}
