using UnityEngine;

/// <summary>
/// Base of the interstitial providers that AdsManager picks from by priority.
/// </summary>
public abstract class PromotionProvider : MonoBehaviour
{
	public abstract void showInterstitial();

	public abstract bool hasInterstitial();

	public abstract bool AdIsShowing();
}
