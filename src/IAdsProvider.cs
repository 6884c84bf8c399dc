/// <summary>
/// Declares interstitial display and availability checks keyed by a POPs value, plus a query for
/// whether an ad is showing.
/// </summary>
public interface IAdsProvider
{
    void ShowInterstitial(POPs pop);

    bool HasInterstitial(POPs pop);

    bool AdIsShowing();
}
