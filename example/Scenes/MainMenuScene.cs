/*
 * Builds the main menu on a single 1080 by 1920 canvas: score and lives, play, shop, fridge, mute,
 * more games, how-to-play, bubbles and the new-can banner. Popups and pages are created as
 * inactive siblings of the menu. They share one please-wait overlay and are opened by the scripts
 * their buttons call. The fridge is placed off to the right on the same canvas, and `FridgeScript`
 * slides it into view. Several names and tags here are the lookups `Program.Show` uses, so
 * changing them changes what `show` prints.
 */
using System;
using QUADETRA.Lives;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

// The main menu: best score, lives, play, shop, no-lives popup, fridge with its 25 cans, mute, more games,
// how-to-play pages, shaking bubbles and the new-can counter. The fridge sits right of the menu on the same
// canvas, which the fridge script slides left by 1925 to show it.
public static class MainMenuScene
{
	public static void Build()
	{
		MainCamera();
		GameObject canvas = CanvasRoot("MenuCanvas");
		GameObject menu = UI("MainMenu", canvas, null, 1080, 1920);
		// The event at 0.5 on the PlayPressed clip calls PlayPressed on the menu script.
		menu.AddComponent<Animator>().AddClipEvent("PlayPressed", "PlayPressed", 0.5f);
		MainMenuScript main = menu.AddComponent<MainMenuScript>();
		// One overlay is shared by the menu script, every purchase button in the shop and the
		// no-lives popup.
		GameObject pleaseWait = UI("PleaseWait", canvas, null, 1080, 1920);
		Label("PleaseWaitLabel", pleaseWait, "Please wait...");
		main._peaseWaitImage = pleaseWait;
		pleaseWait.SetActive(false);

		Label("HighScoreLabel", menu).transform.localPosition = new Vector3(0, 600, 0);
		GameObject lives = UI("LivesView", menu, "LivesView", 600, 200);
		lives.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
		Label("DisplayText", lives).transform.localPosition = new Vector3(0, -80, 0);
		UI("LivesContainer", lives, null, 500, 100);
		LivesView view = lives.AddComponent<LivesView>();
		view.managerIdentifier = LivesIdentifiers.Main;
		view.fullLifeSprite = new Sprite();
		view.emptyLifeSprite = new Sprite();
		view.extraLifeSprite = new Sprite();
		// 1 << 5 is 32, the same mask the game scene's lives view gets.
		view.layer = 1 << 5;
		view.lifeSortingOrder = 10;
		view.lifeSortingLayer = "UI";

		GameObject play = UIButton("PlayButton", menu);
		PlayButtonScript playScript = play.AddComponent<PlayButtonScript>();
		playScript.Menu = menu;
		play.Click(playScript.ButtonClicked);
		GameObject shopButton = UIButton("ShopButton", menu, main.ShopButtonClicked);
		GameObject fridgeButton = UIButton("FridgeButton", menu);
		fridgeButton.tag = "FridgeButton";
		fridgeButton.AddComponent<Animator>();
		FridgeButtonScript fridgeButtonScript = fridgeButton.AddComponent<FridgeButtonScript>();
		fridgeButtonScript.newSprite = new Sprite();
		fridgeButtonScript.regularSprite = new Sprite();
		fridgeButtonScript.newSpritePressed = new Sprite();
		fridgeButtonScript.regularSpritePressed = new Sprite();
		GameObject sound = UI("Sound", menu);
		MuteScript mute = sound.AddComponent<MuteScript>();
		// Each sound button calls `Mute` first, then swaps which of the two buttons is active.
		// This follows the order the listeners were added in.
		mute.soundOnButton = UIButton("SoundOnButton", sound, mute.Mute);
		mute.soundOffButton = UIButton("SoundOffButton", sound, mute.Mute);
		mute.soundOnButton.Click(() => Swap(mute.soundOnButton, mute.soundOffButton));
		mute.soundOffButton.Click(() => Swap(mute.soundOffButton, mute.soundOnButton));
		GameObject moreGames = UIButton("MoreGamesButton", menu);
		moreGames.Click(moreGames.AddComponent<MoreGamesButtonScript>().ButtonClicked);
		GameObject howToPlay = HowToPlay(canvas);
		GameObject howToPlayButton = UIButton("HowToPlayButton", menu, () => howToPlay.SetActive(true));
		// Play disables five buttons. The sound buttons are not among them.
		playScript.buttonsToDisable = new Button[]
		{
			play.GetComponent<Button>(), shopButton.GetComponent<Button>(), fridgeButton.GetComponent<Button>(),
			howToPlayButton.GetComponent<Button>(), moreGames.GetComponent<Button>()
		};
		GameObject bubbles = UI("Bubbles", menu, null, 1080, 1920);
		ParticleSystem particles = bubbles.AddComponent<ParticleSystem>();
		// `Program.Show` prints this rate next to the volume, as "bubbles".
		particles.emissionRate = 10;
		particles.startSpeed = 100;
		bubbles.AddComponent<ShakeScript>().bubbles = bubbles;

		// The fridge is built before the fridge button is wired, because its listener is a method
		// on the fridge script.
		main.shop = Shop(canvas, pleaseWait);
		NoLivesPopup(canvas, pleaseWait, playScript);
		FridgeScript fridge = Fridge(canvas);
		fridgeButton.Click(fridge.CanButtonPressed);

		GameObject newCan = UI("NewCanCanvas", canvas, "NewCanCanvas");
		Animator newCanAnimator = newCan.AddComponent<Animator>();
		newCanAnimator.AddClipEvent(null, "FireAnimation", 2f, false, true);
		newCanAnimator.AddClipEvent("NewCan", "PlayAudio", 0.2f);
		newCan.AddComponent<AudioSource>();
		newCan.AddComponent<NewCanScript>();
	}

	/// <summary>
	/// Hides the first object before showing the second, so the two sound buttons are never both
	/// visible after a click.
	/// </summary>
	static void Swap(GameObject hide, GameObject show)
	{
		hide.SetActive(false);
		show.SetActive(true);
	}

	/// <summary>
	/// The page starts inactive, so `GameObject.Find("HowToPlay")` in `show` lists it only while it
	/// is open.
	/// </summary>
	static GameObject HowToPlay(GameObject canvas)
	{
		GameObject page = UI("HowToPlay", canvas, null, 1080, 1920);
		page.AddComponent<Animator>();
		page.AddComponent<TutorialScript>().imageBlock = UI("TutorialPages", page, null, 1080, 1920).GetComponent<RectTransform>();
		UIButton("CloseHowToPlayButton", page, () => page.SetActive(false));
		page.SetActive(false);
		return page;
	}

	static GameObject Shop(GameObject canvas, GameObject pleaseWait)
	{
		GameObject shop = UI("Shop", canvas, null, 1080, 1920);
		ShopScript script = shop.AddComponent<ShopScript>();
		// Remove ads and restore get their own scripts on the button. The refill button is built
		// but not stored on the shop script.
		script.RemoveAdsButton = UIButton("RemoveAdsButton", shop);
		script.RemoveAdsButton.Click(script.RemoveAdsButton.AddComponent<RemoveAdsButtonScript>().ButtonClicked);
		script.UnlimitedButton = Purchase("UnlimitedLivesButton", shop, IAPProductEnum.UnlimitedLives, pleaseWait);
		Purchase("RefillLivesButton", shop, IAPProductEnum.RefillLives, pleaseWait);
		script.UnlimitedNoAdsButton = Purchase("UnlimitedNoAdsButton", shop, IAPProductEnum.UnlimitedLivesNoAds, pleaseWait);
		script.RestoreButton = UIButton("RestoreButton", shop);
		script.RestoreButton.Click(script.RestoreButton.AddComponent<RestoreIAPButtonScript>().ButtonClicked);
		UIButton("CloseShopButton", shop, script.CloseShop);
		shop.SetActive(false);
		return shop;
	}

	static void NoLivesPopup(GameObject canvas, GameObject pleaseWait, PlayButtonScript playScript)
	{
		// The tagged root stays active while the inner NoLivesPopUp starts hidden. `show` looks
		// for the inner name, so the popup is listed only while it is open.
		GameObject root = UI("NoLivesPopup", canvas, "NoLivesPopup");
		root.AddComponent<Animator>().AddClipEvent("Close", "ClosePopup", 0.3f);
		NoLivesPopUpScript popup = root.AddComponent<NoLivesPopUpScript>();
		PurchaseButtonScript refill = root.AddComponent<PurchaseButtonScript>();
		refill.Product = IAPProductEnum.RefillLives;
		refill.PleaseWait = pleaseWait;
		popup.PopUp = UI("NoLivesPopUp", root, null, 900, 1200);
		popup.Heart = UI("NoLivesHeart", popup.PopUp).AddComponent<Image>();
		popup.Heart.gameObject.AddComponent<Animator>();
		popup.Title = Label("NoLivesTitle", popup.PopUp);
		popup.WatchVideoButton = UIButton("WatchVideoButton", popup.PopUp);
		RewardedVideoScript video = root.AddComponent<RewardedVideoScript>();
		popup.WatchVideoButton.Click(() => video.ButtonClicked("NoLivesPopup"));
		popup.BuyUnlimitedButton = Purchase("BuyUnlimitedButton", popup.PopUp, IAPProductEnum.UnlimitedLives, pleaseWait);
		popup.BuyUnlimitedNoAddsButton = Purchase("BuyUnlimitedNoAdsButton", popup.PopUp, IAPProductEnum.UnlimitedLivesNoAds, pleaseWait);
		popup.RefillButton = UIButton("RefillButton", popup.PopUp, popup.RefillButtonPressed);
		popup.RefillPriceText = Label("RefillPriceText", popup.RefillButton);
		// One click runs the popup's play handler, then the play button script's handler, in that
		// order.
		popup.PlayButton = UIButton("NoLivesPlayButton", popup.PopUp, popup.PlayButtonPressed, playScript.ButtonClicked);
		UIButton("NoLivesHomeButton", popup.PopUp, popup.HomeButtonPressed);
		popup.PopUp.SetActive(false);
	}

	static FridgeScript Fridge(GameObject canvas)
	{
		GameObject fridge = UI("Fridge", canvas, "CanFridge", 1080, 1920);
		// The fridge starts 1925 pixels right of the menu. `Program.Show` treats it as open once
		// its x drops below 540.
		fridge.transform.localPosition = new Vector3(1925, 0, 0);
		fridge.AddComponent<AudioSource>();
		FridgeScript script = fridge.AddComponent<FridgeScript>();
		Sprite locked = new Sprite();
		script.canArray = new GameObject[25];
		for (int i = 0; i < 25; i++)
		{
			GameObject can = UI((i + 1).ToString(), fridge, null, 180, 220);
			// The cans form a 5 by 5 grid at 200-pixel column steps and 260-pixel row steps. Can 8
			// (i = 7) is at column 2, row 1, which gives x 0 and y 300.
			can.transform.localPosition = new Vector3(-400 + 200 * (i % 5), 560 - 260 * (i / 5), 0);
			UI("Picture", can, null, 180, 220).AddComponent<Image>().sprite = new Sprite();
			// Every can starts on the one shared locked sprite, while its Picture child holds its
			// own sprite. The two differ until the game marks the can owned.
			can.AddComponent<Image>().sprite = locked;
			can.AddComponent<Animator>();
			can.AddComponent<BoxCollider2D>().size = new Vector2(180, 220);
			can.AddComponent<CanScript>();
			script.canArray[i] = can;
		}
		UIButton("FridgeBackButton", fridge, script.CanExitButtonPressed);
		GameObject page = UI("CanPage", fridge, null, 900, 1200);
		CanPopupScript popup = page.AddComponent<CanPopupScript>();
		popup.canImage = UI("CanImage", page).AddComponent<Image>();
		popup.canName = Label("CanName", page);
		popup.canName2 = Label("CanName2", page);
		popup.canDescription = Label("CanDescription", page);
		popup.canInfo = Label("CanInfo", page);
		popup.dissmiss = page.AddComponent<AudioSource>();
		page.SetActive(false);
		script.canPage = page;
		return script;
	}
}
