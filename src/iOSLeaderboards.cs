/// <summary>
/// Enumerates iOS leaderboards; Main is its single member.
/// </summary>
public enum iOSLeaderboards
{
    Main
}
