/*
 * Drives the can collection screen: it slides its parent panel between the shelf and a second
 * page, marks unlocked cans, and opens a popup with a can's name, description and progress. Start
 * looks up the CanManager on the GameScripts object and must run before CheckCans or OpenCanPage,
 * because both query it. Button callbacks set a start and end position and reset lerpTime, and
 * Update then eases the panel toward the end over about 13 frames. OpenCanPage also clears the
 * new-can state through the fridge button once no new cans remain.
 */
using UnityEngine;
using UnityEngine.UI;
using QUADETRA.QUADETRAExtendedPlayerPrefs;

public class FridgeScript : MonoBehaviour
{
    private Vector3 canvasStartPosition = Vector3.zero;

    private Vector3 canvasEndPosition = Vector3.zero;

    private CanManager canManager;

    public GameObject canPage;

    /// <summary>
    /// Parallel to keyArray, canDescriptions and canNames by index. canArray must not be longer
    /// than keyArray, since CheckCans indexes keyArray with canArray's indices.
    /// </summary>
    public GameObject[] canArray;

    /// <summary>
    /// Starts at 1, so Update runs once at startup and places the panel at the origin before any
    /// button is pressed.
    /// </summary>
    private float lerpTime = 1;

    /// <summary>
    /// Each key is the CanManager identifier for the can at the same index. The 25 entries line up
    /// with the 25 descriptions and 25 display names below.
    /// </summary>
    public string[] keyArray = { 
        "comboKid", "sevenApp", "rainbowRoll", "highFive", "jackpot",
        "extraDry", "flyHighTen", "flyHighTwenty", "flyHighThirty", "sharpShooter", 
        "cBomb", "redDragon", "luckyJuice", "iceMan", "iceAge", 
        "bonVoyage", "beProud", "bubbleZ", "lineEmStraight", "royalFlush", 
        "highRoller", "dieHard", "rainMan", "alwaysBetOnRed", "kingOfPop"
    };

    string[] canDescriptions = {
        "Swipe out x3 Combo or higher\nin a single game", "Swipe out x7 Combo\nin a single game", "Swipe out x3 Combo for each color\nin a single game", "Swipe out five x5 Combos\nin a single game", "Swipe out seven different\ncolored x7 Combos",
        "Don't let any drops hit the bottom for 3 minutes in a single game", "Achieve highscore of 10,000", "Achieve highscore of 50,000", "Achieve highscore of 100,000", "Score exactly 9,999",
        "Swipe out 1,000 Orange ice cubes", "Swipe out 1,000 Red ice cubes", "Swipe out 1,000 Green ice cubes", "Swipe out 1,000 ice cubes", "Swipe out 15,000 ice cubes",
        "Visit the Ukraine, Colombia and Netherlands in a single game", "Create the Rainbow Flag using\nice cubes", "Make the Homescreen fizz", "Swipe out each Combo from\nx1 to x7 in a single game", "Swipe out each Combo from x1 to x7 of the same color in a single game",
        "Hold 3 Dice in the Score Bar\nin a single game", "Clear the screen after being saved\nby Roulette", "Wipe out 10 color layers with one Roulette spin", "Spin Roulette and hit Red\n3 times in a row", "Complete the Can Collection"
    };

    string[] canNames = {
        "Combo Kid", "7-App", "Rainbow Roll", "High Five!", "Jackpot",
        "Extra Dry", "Fly High 10K", "Fly High 50K", "Fly High 100K", "Marksman",
        "C-BOMB", "Red Dragon", "Lucky Juice", "Iceman", "Ice Age", 
        "Bon Voyage", "Be Proud!", "Bubble Z", "Line 'Em Straight!", "Royal Flush",
        "High Roller", "Die Hard", "Rainman", "Always Bet on Red", "King of Pop"
    };

    private void Awake()
    {
        canvasStartPosition = Vector3.zero;
        canvasEndPosition = Vector3.zero;
    }

    public void CheckCans()
    {
        for(int i = 0; i < canArray.Length; i++)
        {
            // An unlocked can copies the sprite of its first child image onto itself. An unlocked
            // can that is also still new plays the ShakeOn trigger as well.
            if (canManager.IsCanAvailable(keyArray[i]))
            {
                canArray[i].GetComponent<Image>().sprite = canArray[i].transform.GetChild(0).GetComponent<Image>().sprite;
                if (canManager.IsCanNew(keyArray[i]))
                {
                    canArray[i].GetComponent<Animator>().SetTrigger("ShakeOn");
                }
            }
        }
    }

    void Start()
    {
        canManager = GameObject.FindGameObjectWithTag("GameScripts").GetComponent<CanManager>();
        // Switches the root canvas to world space so Update can move the panel by world position.
        transform.root.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        CheckCans();
    }

    public void CanButtonPressed()
    {
        // Saves user data before the panel slides to the second page.
        canManager.SaveUserData();
        // The slide starts from the previous target, not from the panel's current position.
        // Setting lerpTime to 0 restarts the animation in Update.
        canvasStartPosition = canvasEndPosition;
        canvasEndPosition = new Vector3(-1925, 0, 0);
        lerpTime = 0;
    }

    public void CanExitButtonPressed()
    {
        canvasStartPosition = canvasEndPosition;
        canvasEndPosition = Vector3.zero;
        lerpTime = 0;
    }

    public void OpenCanPage(int index)
    {
        // Ignored while the popup is already open, so a second tap cannot restart it or stop
        // another can's shake.
        if (!canPage.activeSelf)
        {
            canManager.StopCanShake(keyArray[index]);
            // Runs once this was the last new can. If the fridge button exists in the scene,
            // StopPulse resets its look and clears the flag; otherwise only the flag is cleared.
            if (!this.canManager.AreNewCansAvailable())
            {
                if(GameObject.FindGameObjectWithTag("FridgeButton") != null)
                    GameObject.FindGameObjectWithTag("FridgeButton").GetComponent<FridgeButtonScript>().StopPulse();
                else
                    canManager.ResetNewCanAvailable();
            }

            GetComponent<AudioSource>().Play();
            canPage.SetActive(true);

            string progress = string.Empty;
            string description = canDescriptions[index];

            // Only cans with a countable goal get a progress string. Once a can is unlocked, its
            // text is forced to full. For example, a high score of 4200 shows "4200/10000", and an
            // unlocked flyHighTen shows "10000/10000" whatever is stored. Other cans keep an empty
            // progress string.
            if(keyArray[index] == "flyHighTen")
            {
                progress = ExtendedPlayerPrefs.GetInt("HighScore", 0) + "/10000";
                if(canManager.IsCanAvailable("flyHighTen"))
                {
                    progress = "10000/10000";
                }
            }
            else if(keyArray[index] == "flyHighTwenty")
            {
                progress = ExtendedPlayerPrefs.GetInt("HighScore", 0) + "/50000";
                if(canManager.IsCanAvailable("flyHighTwenty"))
                {
                    progress = "50000/50000";
                }
            }
            else if(keyArray[index] == "flyHighThirty")
            {
                progress = ExtendedPlayerPrefs.GetInt("HighScore", 0) + "/100000";
                if(canManager.IsCanAvailable("flyHighThirty"))
                {
                    progress = "100000/100000";
                }
            }
            else if(keyArray[index] == "cBomb")
            {
                progress = canManager.GetValueForKey("orangeCounter") + "/1000";
                if(canManager.IsCanAvailable("cBomb"))
                {
                    progress = "1000/1000";
                }
            }
            else if(keyArray[index] == "redDragon")
            {
                progress = canManager.GetValueForKey("redCounter") + "/1000";
                if (canManager.IsCanAvailable("redDragon"))
                {
                    progress = "1000/1000";
                }
            }
            else if(keyArray[index] == "luckyJuice")
            {
                progress = canManager.GetValueForKey("greenCounter") + "/1000";
                if (canManager.IsCanAvailable("luckyJuice"))
                {
                    progress = "1000/1000";
                }
            }
            else if(keyArray[index] == "iceMan")
            {
                progress = canManager.GetValueForKey("iceCounter") + "/1000";
                if (canManager.IsCanAvailable("iceMan"))
                {
                    progress = "1000/1000";
                }
            }
            else if(keyArray[index] == "iceAge")
            {
                // iceMan and iceAge read the same iceCounter, only against different targets.
                progress = canManager.GetValueForKey("iceCounter") + "/15000";
                if (canManager.IsCanAvailable("iceAge"))
                {
                    progress = "15000/15000";
                }
            }
            else if(keyArray[index] == "beProud")
            {
                // The beProud goal stays hidden as "???" until that can is unlocked.
                if (!canManager.IsCanAvailable("beProud"))
                {
                    description = "???";
                }
            }
            else if(keyArray[index] == "jackpot")
            {
                progress = canManager.GetValueForKey("jackpotSum") + "/7";
                if (canManager.IsCanAvailable("jackpot"))
                {
                    progress = "7/7";
                }
            }

            // Passes the can's current sprite, which CheckCans has already swapped for unlocked
            // cans.
            canPage.GetComponent<CanPopupScript>().SetCanData(canNames[index], description, progress, canArray[index].GetComponent<Image>().sprite);
        }
    }

    void Update()
    {
        // Adds 0.08 each frame. Starting from 0, the thirteenth frame pushes lerpTime past 1,
        // Vector3.Lerp clamps it to the end position, and the next frame stops the animation.
        if (lerpTime <= 1)
        {
            lerpTime += 0.08f;
            (transform.parent.GetComponent<RectTransform>()).position = Vector3.Lerp(canvasStartPosition, canvasEndPosition, lerpTime);
        }
    }
}
