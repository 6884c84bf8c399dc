using UnityEngine;
using UnityEngine.UI;
using QUADETRA.Lives;

public class LivesExample : MonoBehaviour {

    public LivesManager currManager;

    public Text numOfLivesText, currentLivesCountText;
    private void Awake()
    {

    }

    // Use this for initialization
    void Start () {
        // Both texts are written at start; the current count is written again when one of the
        // three manager events fires.
        numOfLivesText.text = "# of Lives: " + currManager.GetMaxLivesAmount();
        UpdateCurrentLivesCount();
    }
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable stops the manager from calling this handler
	/// while the object is disabled or destroyed.
	/// </summary>
	private void OnEnable()
    {
        currManager.onLivesConsumed += UpdateCurrentLivesCount;
        currManager.onLivesAdded += UpdateCurrentLivesCount;
        currManager.onLivesRefilled += UpdateCurrentLivesCount;
    }

    private void OnDisable()
    {
        currManager.onLivesConsumed -= UpdateCurrentLivesCount;
        currManager.onLivesAdded -= UpdateCurrentLivesCount;
        currManager.onLivesRefilled -= UpdateCurrentLivesCount;
    }

    //The life managers provide access to the public functions below
    //To change max number of lives
    public void AddLives()
    {
        int maxLives = currManager.GetMaxLivesAmount();
        currManager.SetMaxLives(maxLives + 1);
        numOfLivesText.text = "# of Lives: " + (maxLives + 1);
    }

    public void RemoveLives()
    {
        int maxLives = currManager.GetMaxLivesAmount();
        // Keeps the max at one or more; this screen never lowers it to zero.
        if (maxLives == 1)
            return;
        currManager.SetMaxLives(maxLives - 1);
        numOfLivesText.text = "# of Lives: " + (maxLives - 1);
    }

    //To get the current number of lives
    private void UpdateCurrentLivesCount()
    {
        currentLivesCountText.text = "Current Lives #: " + currManager.GetCurrentLives();
    }

    //To consume a life(generally something you do at the loss screen)
    public void ConsumeLifeButton(int amount)
    {
        currManager.ConsumeLives(amount);
    }

    //To add a life(generally something you do after completing a level)
    public void AddLifeButton(int amount)
    {
        currManager.AddLives(amount);
    }

    //To add your extra lives
    public void AddRewardedLife()
    {
        // AddExtraLife is called only when the manager reports an extra life can be added.
        if (!currManager.CanAddExtraLife())
            return;
        currManager.AddExtraLife();
    }

    //To use your free life refill during gameplay
    public void UseFreeRefill()
    {
        currManager.ConsumeFreeRefill();
    }

    //This is to test out your filling process, this will display the time remaining until you reach full lives
    public void GetTimeToFullLives()
    {
        Debug.Log(currManager.GetTimeToFullLivesInSeconds().ToString());
    }
}
