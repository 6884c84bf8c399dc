/*
 * Switches the fridge button between its regular look and a larger pulsing "new can" look,
 * depending on the CanManager's new-can flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class FridgeButtonScript : MonoBehaviour
{
    public Sprite newSprite;

    public Sprite regularSprite;

    public Sprite newSpritePressed;

    public Sprite regularSpritePressed;

    private CanManager canManager;

    private void Start()
    {
        canManager = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>();
        // Must come after canManager is assigned, since CanUnlocked queries it.
        CanUnlocked();
    }

    void PulseButton()
    {
        GetComponent<Animator>().SetTrigger("Pulse");
    }

    public void StopPulse()
    {
        // Clears the new-can flag first so a later CanUnlocked call keeps the regular sprites; a
        // pending delayed pulse is cancelled so it can't restart the animation.
        canManager.ResetNewCanAvailable();
        GetComponent<Image>().sprite = regularSprite;

        SpriteState spriteState = new SpriteState();
        spriteState.pressedSprite = regularSpritePressed;
        GetComponent<Button>().spriteState = spriteState;
        GetComponent<Image>().rectTransform.sizeDelta = new Vector2(189,190);
        GetComponent<Animator>().SetTrigger("StopPulse");
        if (IsInvoking("PulseButton"))
        {
            CancelInvoke("PulseButton");
        }
    }

    public void CanUnlocked()
    {
        if (canManager.isNewCanAvailable())
        {
            GetComponent<Image>().sprite = newSprite;

            SpriteState spriteState = new SpriteState();
            spriteState.pressedSprite = newSpritePressed;
            GetComponent<Button>().spriteState = spriteState;
            GetComponent<Image>().rectTransform.sizeDelta = new Vector2(180, 222);
            // The pulse starts half a second later, and StopPulse cancels it if it has not fired
            // yet.
            Invoke("PulseButton", .5f);
        }
    }
}
