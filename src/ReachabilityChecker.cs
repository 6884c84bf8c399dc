/// <summary>
/// Tells whether the network can be reached, through InternetChecker.
/// </summary>
public static class ReachabilityChecker
{
	public static bool IsReachable()
	{
		return new InternetChecker().IsOnline();
	}
}
