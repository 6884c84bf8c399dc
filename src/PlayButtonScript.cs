/*
 * Controls starting play. The listed buttons are disabled first. If a life can be consumed or
 * UnlimitedLives is stored, the menu's PlayPressed trigger fires and the buttons stay disabled;
 * otherwise they are re-enabled and the no-lives popup opens.
 */
using QUADETRA.Lives;
using QUADETRA.QUADETRAExtendedPlayerPrefs;

using UnityEngine;
using UnityEngine.UI;

public class PlayButtonScript : MonoBehaviour
{
    public GameObject Menu;
    public Button[] buttonsToDisable;

    private LivesManager livesManager;

    void Awake()
    {
        livesManager = LivesFactory.Get(LivesIdentifiers.Main);
    }

    private void SetButtons(bool enabled)
    {
        foreach (var button in buttonsToDisable)
        {
            button.enabled = enabled;
        }
    }

    public void ButtonClicked()
    {
        SetButtons(false);

        if (livesManager.CanConsumeLives() || ExtendedPlayerPrefs.GetBool("UnlimitedLives", false))
        {
            Menu.GetComponent<Animator>().SetTrigger("PlayPressed");
        }
        else
        {
            SetButtons(true);
            
            GameObject.FindGameObjectWithTag("NoLivesPopup").GetComponent<NoLivesPopUpScript>().ShowNoLivesPopup();
        }
    }
}
