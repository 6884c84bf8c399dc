using QUADETRA.QUADETRACockpit;
using QUADETRA.QUADETRAUtils;

using UnityEngine;

/// <summary>
/// A button whose action needs the network: offline, the no-connectivity dialog shows instead.
/// </summary>
public abstract class BaseInternetButtonScript : MonoBehaviour
{
    public void ButtonClicked()
    {
        if (Utils.IsOnline)
        {
            ButtonClickAction();
        }
        else
        {
            Cockpit.ShowNoConnectivityDialog();
        }
    }

    protected abstract void ButtonClickAction();
}
