/// <summary>
/// Holds compile-time string constants, one leaderboard identifier and five achievement
/// identifiers; being const, their values are inlined wherever they are used.
/// </summary>
public static class GPGSIds
{
    public const string achievement_test5 = "YOUR_ACHIEVEMENT_TEST5_ID";
    public const string leaderboard_soda_drops_leaderboard = "YOUR_LEADERBOARD_ID";
    public const string achievement_test1 = "YOUR_ACHIEVEMENT_TEST1_ID";
    public const string achievement_test2 = "YOUR_ACHIEVEMENT_TEST2_ID";
    public const string achievement_test3 = "YOUR_ACHIEVEMENT_TEST3_ID";
    public const string achievement_test4 = "YOUR_ACHIEVEMENT_TEST4_ID";
}
