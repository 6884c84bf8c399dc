using UnityEngine;
using System;

/// <summary>
/// Cross-promotion provider: its poster object, when loaded, is shown as an interstitial until the
/// poster's close button closes it.
/// </summary>
public class PosterLoader : PromotionProvider
{
	public GameObject poster;
	private bool adIsShowing;

	public static event Action InterstitialWillShowEvent;
	public static event Action InterstitialDidCloseEvent;

	public override void showInterstitial()
	{
		if (hasInterstitial() && !adIsShowing)
		{
			adIsShowing = true;
			poster.SetActive(true);
			if (InterstitialWillShowEvent != null)
				InterstitialWillShowEvent();
		}
	}

	public void ClosePoster()
	{
		adIsShowing = false;
		poster.SetActive(false);
		if (InterstitialDidCloseEvent != null)
			InterstitialDidCloseEvent();
	}

	public override bool hasInterstitial()
	{
		return poster != null;
	}

	public override bool AdIsShowing()
	{
		return adIsShowing;
	}
}
