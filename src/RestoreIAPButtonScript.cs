using System;

using QUADETRA.POAIAP;

/// <summary>
/// The shop's restore button: tells listeners each product id the store restores.
/// </summary>
public class RestoreIAPButtonScript : BaseInternetButtonScript
{
    public static event Action<string> OnProductRestored;

    protected override void ButtonClickAction()
    {
        IAP.RestoreIAP(productId =>
        {
            if (OnProductRestored != null)
            {
                OnProductRestored(productId);
            }
        });
    }
}
