/*
 * Notifies Cockpit, then opens the developer's store page when online, or shows the
 * no-connectivity dialog otherwise.
 */
using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAUtils;

using UnityEngine;

public class MoreGamesButtonScript : MonoBehaviour
{
    public void ButtonClicked()
    {
        Cockpit.WillLeaveForActions();
        if (Utils.IsOnline)
        {
            Application.OpenURL("https://play.google.com/store/apps/dev?id=1234567890123456789");
        }
        else
        {
            Cockpit.ShowNoConnectivityDialog();
        }
    }
}
