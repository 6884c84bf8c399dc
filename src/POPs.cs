/// <summary>
/// Three-member enum, B, G and L, that keys the interstitial calls of IAdsProvider.
/// </summary>
public enum POPs
{
	B, G, L
}
