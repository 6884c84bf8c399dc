/// <summary>
/// Lists the five purchasable products; values are implicit, 0 through 4.
/// </summary>
public enum IAPProductEnum
{
    RefillLives,
    RemoveAds,
    SpecialUnlimitedLivesNoAds,
    UnlimitedLives,
    UnlimitedLivesNoAds
}
