/// <summary>
/// Enumerates Android leaderboards; Main is its single member.
/// </summary>
public enum AndroidLeaderboards
{
    Main
}
