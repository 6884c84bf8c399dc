/*
 * Builds the game scene's object tree: a camera, prefabs, sounds, the score bar, the pause screen,
 * the gameplay UI, the drop spawner, the game-over popup, the new-can banner and the water
 * objects. `Build` creates the prefabs first because the scripts added later keep references to
 * them. `Build` then sets the scripts' public fields, calls private setters through
 * `SceneKit.Set`, and wires buttons and clip events. Many objects get tags so scripts can find
 * them with `FindGameObjectWithTag`. `Show` goes back through those same tags and reads private
 * fields by reflection to print the game's state: score, water layers, falling drops and open
 * popups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QUADETRA.Lives;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

// The game scene as the editor laid it out: the objects, tags, inspector values, prefabs, button wiring and
// animation clip events the gameplay scripts look up. World units are screen pixels (1080 x 1920, centre 0,0).
public static class GamePlayScene
{
	/// <summary>
	/// Given to `DropManager` together with `highlighted` as parallel arrays of seven entries.
	/// Entry i of `highlighted` is the lighter form of entry i here.
	/// </summary>
	static readonly Color[] colors = { C(1f, .5f, 0f), C(.1f, .4f, 1f), C(1f, .9f, .1f), C(.6f, .2f, .8f), C(.9f, .1f, .1f), C(.95f, .95f, .95f), C(.2f, .8f, .2f) };
	static readonly Color[] highlighted = { C(1f, .75f, .5f), C(.55f, .7f, 1f), C(1f, 1f, .6f), C(.8f, .6f, 1f), C(1f, .55f, .55f), C(1f, 1f, 1f), C(.6f, 1f, .6f) };

	/// <summary>
	/// Every colour is fully opaque.
	/// </summary>
	static Color C(float r, float g, float b)
	{
		return new Color(r, g, b, 1f);
	}

	/// <summary>
	/// Sprite objects use world placement: position (x, y) is in pixels from the screen centre,
	/// because the camera maps one unit to one pixel.
	/// </summary>
	static GameObject Sprite(string name, GameObject parent, float w, float h, float x = 0, float y = 0, string tag = null)
	{
		GameObject go = Obj(name, parent, tag);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.AddComponent<SpriteRenderer>().SetSize(new Vector3(w, h, 0));
		return go;
	}

	/// <summary>
	/// Unlike `SceneKit.UI`, this also places the object, and it does so after the RectTransform is
	/// added.
	/// </summary>
	static GameObject Ui(string name, GameObject parent, float w, float h, float x = 0, float y = 0, string tag = null)
	{
		GameObject go = Obj(name, parent, tag);
		RectTransform rect = go.AddComponent<RectTransform>();
		rect.sizeDelta = new Vector2(w, h);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Every game-scene button gets the same 300 by 120 rect at its parent's origin. Placement does
	/// not matter here because `tap` and `click` find buttons by name.
	/// </summary>
	static GameObject Button(string name, GameObject parent, UnityAction action, string tag = null)
	{
		GameObject go = Ui(name, parent, 300, 120, 0, 0, tag);
		go.AddComponent<Image>();
		go.Click(action);
		return go;
	}

	/// <summary>
	/// The tag is optional. Only the drop tap and drop spawn sounds are given one, so they can be
	/// found by tag.
	/// </summary>
	static AudioSource Sound(string name, GameObject parent, string tag = null)
	{
		return Obj(name, parent, tag).AddComponent<AudioSource>();
	}

	/// <summary>
	/// Each call makes a new material, so objects that set colours on their materials do not change
	/// each other's colours.
	/// </summary>
	static Material Mat()
	{
		return new Material(Shader.Find("Sprites/Default"));
	}

	static GameObject Floater()
	{
		// A clip event on FloatScore at time 1 calls FlushFloater.
		GameObject floater = Prefab("Floater");
		floater.AddComponent<FloaterScript>();
		floater.AddComponent<Animator>().AddClipEvent("FloatScore", "FlushFloater", 1f);
		Label("FloaterText", floater);
		return floater;
	}

	/// <summary>
	/// The tag DropPrefab is how `Show` finds falling drops. The sprite and collider are both 140
	/// pixels square, so `Touch` aims at the drop's visual centre.
	/// </summary>
	static GameObject Drop(GameObject floater)
	{
		GameObject drop = Prefab("Drop");
		drop.tag = "DropPrefab";
		drop.AddComponent<SpriteRenderer>().SetSize(new Vector3(140, 140, 0));
		drop.AddComponent<BoxCollider2D>().size = new Vector2(140, 140);
		drop.AddComponent<Rigidbody2D>().gravityScale = 10;
		drop.AddComponent<ParticleSystem>();
		drop.AddComponent<Animator>().AddClipEvent("Drop", "SetTouchable", .2f);
		// Every drop made from this prefab shares one floater prefab.
		drop.AddComponent<DropScript>().floater = floater;
		Sprite("DropShine", drop, 40, 40);
		return drop;
	}

	// Pivot at the top edge: the layer hangs below its position.
	static GameObject IceCube(float height)
	{
		// The tag IceCube lets gameplay code find the cube layers. The clip events at .3 and .4
		// call HideWater and RemoveCube. RemoveCube fires on both the left and the right removal
		// clips, so a swipe either way ends the same way.
		GameObject cube = Prefab("IceCube");
		cube.tag = "IceCube";
		BoxCollider2D box = cube.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1080, height);
		// With a height of 274, the box's centre sits 137 below the position. The content, front
		// and label are shifted by the same amount.
		box.offset = new Vector2(0, -height / 2);
		Animator anim = cube.AddComponent<Animator>();
		anim.AddClipEvent(null, "HideWater", .3f);
		anim.AddClipEvent("RemoveLeft", "RemoveCube", .4f);
		anim.AddClipEvent("RemoveRight", "RemoveCube", .4f);
		cube.AddComponent<IceCubeScript>();
		cube.AddComponent<IndexScript>();
		Sprite("IceCubeContent", cube, 1080, height, 0, -height / 2);
		Sprite("IceCubeFront", cube, 1080, height, 0, -height / 2);
		GameObject canvas = Obj("LabelCanvas", cube);
		canvas.AddComponent<Canvas>();
		// `Show` reads this label through the path LabelCanvas/SwipeLabel, so the names in that
		// chain must stay as they are.
		Label("SwipeLabel", canvas).transform.localPosition = new Vector3(0, -height / 2, 0);
		return cube;
	}

	static GameObject StaticWave(GameObject floater)
	{
		// A stored wave layer. Its IndexScript is where `Show` reads the colour and streak count.
		GameObject wave = Prefab("StaticWave");
		wave.tag = "StaticWave";
		wave.AddComponent<StaticWaveScript>().floater = floater;
		wave.AddComponent<IndexScript>();
		Sprite("WaveCube", wave, 1, 1);
		Sprite("WaveAnim", wave, 1080, 20);
		Sprite("BottomWaveAnim", wave, 1080, 20);
		return wave;
	}

	public static void Build()
	{
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		cam.transform.position = new Vector3(0, 0, -10);
		Camera camera = cam.AddComponent<Camera>();
		camera.orthographic = true;
		// An orthographic size of 960 shows half of a 1920-pixel height, so world units are screen
		// pixels.
		camera.orthographicSize = 960;

		GameObject floater = Floater();
		GameObject trail = Prefab("FingerTrail");
		trail.tag = "FingerTrailObject";
		trail.AddComponent<TrailRenderer>().material = Mat();
		GameObject splash = Prefab("Splash");
		splash.AddComponent<ParticleSystem>().startLifetime = .5f;
		GameObject waterMesh = Prefab("WaterMesh");
		waterMesh.AddComponent<MeshFilter>();
		waterMesh.AddComponent<MeshRenderer>();

		GameObject sounds = Obj("Sounds");
		Sound("DropTapSound", sounds, "DropTapSound");
		Sound("DropSpawnSound", sounds, "DropSpawnSound");

		// Score bar on top: score, roulette progress, dice, pause.
		GameObject scoreBar = Ui("ScoreBar", null, 1080, 200, 0, 860, "ScoreBar");
		Label("GPScoreLabel", scoreBar, "0").gameObject.tag = "GPScoreLabel";
		GameObject rouletteBar = Ui("RouletteBar", scoreBar, 1080, 20, 0, -90, "RouletteBar");
		rouletteBar.AddComponent<Image>();
		// The bar starts with a width scale of 0, which `Show` prints as 0%.
		rouletteBar.transform.localScale = new Vector3(0, 1, 1);
		for (int i = 1; i <= 3; i++)
		{
			// Dice 1 to 3 sit at x 290, 380 and 470. Each has a tag of the same name.
			GameObject die = Ui("Die" + i, scoreBar, 80, 80, 200 + 90 * i, 0, "Die" + i);
			die.AddComponent<Image>();
			die.AddComponent<Animator>();
		}
		Sprite("Footer", null, 1080, 120, 0, 0, "Footer").AddComponent<FooterScript>();

		// Pause screen: opened by the pause button (and focus loss), closed by its Unpause clip.
		GameObject pause = Ui("PauseScreen", null, 1080, 1920);
		// Built inactive. It becomes active only through the pause button below, or through the
		// scripts that hold `game.pauseScreen`.
		pause.SetActive(false);
		PauseScreenScript pauseScript = pause.AddComponent<PauseScreenScript>();
		// The event at .5 on the Unpause clip calls ResumeGame.
		pause.AddComponent<Animator>().AddClipEvent("Unpause", "ResumeGame", .5f, true);
		Button("ResumeButton", pause, pauseScript.ResumeClicked, "ResumeFromPauseButton");
		Button("RestartButton", pause, pauseScript.RestartClicked);
		Button("QuitButton", pause, pauseScript.QuitClicked);
		// The lambda captures `pauseScript` and `pause`. It turns the pause button off first, then
		// shows the screen.
		GameObject pauseButton = Button("PauseButton", scoreBar, () =>
		{
			pauseScript.SetPauseButton(false);
			pause.SetActive(true);
		}, "PauseButton");

		// The game's UI script with its score animator, tutorial cards and test labels.
		GameObject ui = Ui("GamePlayUI", null, 1080, 1920, 0, 0, "GamePlayUI");
		Animator uiAnim = ui.AddComponent<Animator>();
		// The NewRecord clip has two events: SetNewRecord at .1 and SetScoreAfterNewRecord at 2.
		uiAnim.AddClipEvent("NewRecord", "SetNewRecord", .1f);
		uiAnim.AddClipEvent("NewRecord", "SetScoreAfterNewRecord", 2f);
		GamePlayScript game = ui.AddComponent<GamePlayScript>();
		game.floater = floater;
		game.GainRoulette = Sound("GainRoulette", sounds);
		// Makes seven sounds named Swipe1 to Swipe7, in that order.
		game.Swipes = Enumerable.Range(1, 7).Select(i => Sound("Swipe" + i, sounds)).ToArray();
		game.RoulleteSplash = Sound("RouletteSplash", sounds);
		game.pauseScreen = pause;
		game.pauseButton = pauseButton;
		game.GateLabel = Label("GateLabel", ui).gameObject;
		game.LevelLabel = Label("LevelLabel", ui).gameObject;
		game.ComboLabel = Label("ComboLabel", ui).gameObject;
		game.RouletteArrows = Ui("RouletteArrows", ui, 1080, 60);
		game.Tut1 = Ui("Tut1", ui, 900, 900);
		game.Tut2 = Ui("Tut2", ui, 900, 900);
		game.Tut3 = Ui("Tut3", ui, 900, 900);
		// Labels, arrows and tutorial cards start hidden. `Show` lists a tutorial card only once
		// the game activates it.
		foreach (GameObject go in new[] { game.GateLabel, game.LevelLabel, game.ComboLabel, game.RouletteArrows, game.Tut1, game.Tut2, game.Tut3 })
			go.SetActive(false);
		Ui("Roulette", ui, 200, 1920, -440, 0, "Roulette").AddComponent<Animator>();
		GameObject badges = Obj("MultiplierBadges", ui, "MultiplierBadges");
		badges.AddComponent<BadgeScript>();
		badges.AddComponent<Animator>().AddClipEvent("Badge", "MultiplerAnimationFinish", 1f);
		// The badges are named "2" to "7", with renderers turned off until the badge script shows
		// one.
		for (int i = 2; i <= 7; i++)
			Sprite(i.ToString(), badges, 300, 300).GetComponent<Renderer>().enabled = false;

		GameObject scripts = Obj("GamePlayScripts", null, "GamePlayScripts");
		DropManager drops = scripts.AddComponent<DropManager>();
		drops.dropColors = colors;
		drops.highlightedColors = highlighted;
		// The drop prefab and the game UI share the one floater built above.
		drops.drop = Drop(floater);
		scripts.AddComponent<PositionGenerator>();
		scripts.AddComponent<TrailScript>().trail = trail;

		// Game over: the container and popup the water manager and popup script open.
		GameObject over = Ui("GameOverCanvas", null, 1080, 1920, 0, 0, "GameOverCanvas");
		GameOverPopUpScript popup = over.AddComponent<GameOverPopUpScript>();
		GameObject container = Ui("GameOverContainer", over, 1080, 1920);
		GameObject panel = Ui("GameOverPopup", container, 900, 1200);
		// Both the container and the panel start inactive. `Show` checks the panel with
		// activeInHierarchy, so the game-over text appears only once both are active.
		container.SetActive(false);
		panel.SetActive(false);
		GameObject wait = Ui("PleaseWait", over, 1080, 1920);
		wait.SetActive(false);
		// This purchase script sits on the canvas object itself, not on a button. It buys lives
		// refills and uses the same please-wait overlay as the purchase buttons.
		PurchaseButtonScript refill = over.AddComponent<PurchaseButtonScript>();
		refill.Product = IAPProductEnum.RefillLives;
		refill.PleaseWait = wait;
		// The popup's `GameOverCanvas` field points to the inner panel, not to the object named
		// GameOverCanvas.
		popup.GameOverCanvas = panel;
		popup.ScoreLabel = Label("ScoreLabel", panel);
		popup.BestScoreLabel = Label("BestScoreLabel", panel);
		popup.NewBestSprite = Ui("NewBestSprite", panel, 200, 100);
		popup.HighScoreSFX = Sound("HighScoreSFX", panel);
		FacebookManager share = (popup.ShareButton = Ui("ShareButton", panel, 300, 120)).AddComponent<FacebookManager>();
		share.appName = "Soda Drops";
		share.shareUrl = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
		popup.ShareButton.Click(() => share.Share("I just scored in Soda Drops!"));
		RewardedVideoScript video = over.AddComponent<RewardedVideoScript>();
		popup.WatchVideoButton = Ui("WatchVideoButton", panel, 300, 120);
		popup.WatchVideoButton.Click(() => video.ButtonClicked("GameOver"));
		popup.BuyUnlimitedButton = Purchase("BuyUnlimitedButton", panel, IAPProductEnum.UnlimitedLives, wait);
		popup.BuyUnlimitedNoAddsButton = Purchase("BuyUnlimitedNoAdsButton", panel, IAPProductEnum.UnlimitedLivesNoAds, wait);
		popup.RefillButton = Button("RefillButton", panel, popup.RefillButtonPressed);
		popup.RefillPriceText = Label("RefillPriceText", popup.RefillButton);
		popup.PlayButton = Button("PlayAgainButton", panel, popup.PlayButtonPressed);
		popup.FridgeButton = Button("FridgeButton", panel, popup.HomeButtonPressed);
		Button("HomeButton", panel, popup.HomeButtonPressed);
		// These buttons start hidden. The popup script decides which of them to show, and `Show`
		// lists only the active ones. Play again and Home are not in this list, so they start
		// visible.
		foreach (GameObject go in new[] { popup.NewBestSprite, popup.ShareButton, popup.WatchVideoButton, popup.BuyUnlimitedButton, popup.BuyUnlimitedNoAddsButton, popup.RefillButton, popup.FridgeButton })
			go.SetActive(false);
		GameObject lives = Ui("LivesView", panel, 600, 150, 0, 450, "LivesView");
		// `SceneKit.Set` fills private fields by reflection. The layer mask 32 is 1 << 5, the same
		// value the menu's lives view uses.
		lives.AddComponent<LivesView>().Set("layer", (LayerMask)32).Set("lifeSortingLayer", "UI");
		Label("DisplayText", lives);
		// `Program.Lives` looks for this child by this exact name.
		Ui("LivesContainer", lives, 500, 100);

		GameObject newCan = Ui("NewCanCanvas", null, 600, 200, 0, 500, "NewCanCanvas");
		newCan.AddComponent<AudioSource>();
		newCan.AddComponent<NewCanScript>();
		Animator canAnim = newCan.AddComponent<Animator>();
		// The event calls FireAnimation at 3 on a clip given as null. The menu's banner uses 2.
		canAnim.AddClipEvent(null, "FireAnimation", 3f, false, true);
		canAnim.AddClipEvent("NewCan", "PlayAudio", .1f);

		// The bottle: live water (Water) and its stored layers (WaterManager).
		GameObject waterGo = Obj("WaterManager", null, "WaterManager");
		Sprite("WMWaveAnim", waterGo, 1080, 40);
		Water water = waterGo.AddComponent<Water>();
		water.gamePlayUI = ui;
		water.water = Mat();
		water.waterTop = Mat();
		water.mat = Mat();
		water.splash = splash;
		water.watermesh = waterMesh;
		water.floater = floater;
		water.dropFellSameColor = Sound("DropFellSameColor", sounds);
		water.dropFellDifferentColor = Sound("DropFellDifferentColor", sounds);
		water.iceCube = Sound("IceCubeSound", sounds);
		WaterManager manager = waterGo.AddComponent<WaterManager>();
		manager.staticWave = StaticWave(floater);
		// Cube layers are 274 pixels high.
		manager.iceCube = IceCube(274);
		manager.RouletteStep = Sound("RouletteStep", sounds);
		manager.rouletteWin = Sound("RouletteWin", sounds);
		manager.gameOverContainer = container;
	}

	/// <summary>
	/// Reads a non-public instance field by name. `Show` uses it for counters and flags that have
	/// no public accessor. A missing field name throws.
	/// </summary>
	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	// The game's own state, as `show` prints it.
	public static void Show()
	{
		GameObject ui = GameObject.FindGameObjectWithTag("GamePlayUI");
		GameObject waterGo = GameObject.FindGameObjectWithTag("WaterManager");
		// Returns without output when the game objects are absent, so `Program.Show` can call it
		// whatever state the game is in.
		if (ui == null || waterGo == null)
			return;
		GamePlayScript game = ui.GetComponent<GamePlayScript>();
		Image bar = GameObject.FindGameObjectWithTag("RouletteBar").GetComponent<Image>();
		// The score texts of every GPScoreLabel object are joined with " / ", followed by the
		// script's own score. The bar's width scale becomes a percentage: 0.37 prints as 37%.
		Console.WriteLine("score: " + string.Join(" / ", GameObject.FindGameObjectsWithTag("GPScoreLabel").Select(l => l.GetComponent<Text>().text))
			+ " (game " + game.GetScore() + "), dice " + Field(game, "rouletteCounter") + ", roulette bar " + (bar.enabled ? Mathf.RoundToInt(bar.transform.localScale.x * 100) + "%" : "hidden"));
		WaterManager manager = waterGo.GetComponent<WaterManager>();
		Water water = waterGo.GetComponent<Water>();
		List<string> layers = new List<string>();
		// Goes through the manager's layer list in stored order, which the output labels bottom to
		// top.
		foreach (GameObject layer in (List<GameObject>)Field(manager, "waterObjects"))
		{
			IndexScript index = layer.GetComponent<IndexScript>();
			string colour = manager.GetCanManagerColor(index.GetColor());
			if (index.objectType == IndexScript.WaterType.IceCube)
				layers.Add("cube " + colour + " \"" + layer.transform.FindChild("LabelCanvas/SwipeLabel").GetComponent<Text>().text + "\"");
			else
				layers.Add("wave " + colour + " x" + index.objectStreakCounter);
		}
		// The live water appears only once it has caught drops. For example, 2 of 5 drops toward a
		// streak prints "2/5".
		if (water.dropStreakCounter > 0)
			layers.Add("water " + manager.GetCanManagerColor(water.water.color) + " " + water.dropStreakCounter + "/" + water.numberOfDropsForStreak);
		Console.WriteLine("layers (bottom to top): " + (layers.Count == 0 ? "empty" : string.Join(", ", layers)));
		// Only drops not yet touched count as falling. The sequence is lazy and is evaluated by
		// `Count`, `Any` and `Join`, all in the same frame.
		IEnumerable<string> falling = GameObject.FindGameObjectsWithTag("DropPrefab").Where(d => !d.GetComponent<DropScript>().WasTouched())
			.Select(d => manager.GetCanManagerColor(d.GetComponent<Renderer>().material.color) + " at " + (Vector2)Camera.main.WorldToScreenPoint(d.transform.position));
		Console.WriteLine("drops falling: " + falling.Count() + (falling.Any() ? " (" + string.Join(", ", falling) + ", screen x y)" : "") + "; time scale " + Time.timeScale);
		List<string> open = new List<string>();
		foreach (GameObject tut in new[] { game.Tut1, game.Tut2, game.Tut3 })
			if (tut.activeSelf)
				open.Add("tutorial card " + tut.name);
		if (game.pauseScreen.activeSelf)
			open.Add("pause screen");
		if (!(bool)Field(game, "rouletteEnded"))
			open.Add("roulette " + ((bool)Field(game, "roulettePlaying") ? "spinning" : "stopped") + " at layer " + ((int)Field(manager, "rouletteCounter") + 1));
		GameOverPopUpScript popup = GameObject.FindGameObjectWithTag("GameOverCanvas").GetComponent<GameOverPopUpScript>();
		// The panel shows only when both it and the container are active.
		if (popup.GameOverCanvas.activeInHierarchy)
		{
			string buttons = string.Join(" ", new[] { popup.ShareButton, popup.WatchVideoButton, popup.BuyUnlimitedButton, popup.BuyUnlimitedNoAddsButton, popup.RefillButton, popup.PlayButton, popup.FridgeButton }
				.Where(b => b.activeSelf).Select(b => b.name));
			open.Add("game over: score " + popup.ScoreLabel.text + ", best " + popup.BestScoreLabel.text + (popup.NewBestSprite.activeSelf ? ", NEW BEST" : "")
				+ (popup.RefillButton.activeSelf ? " (" + popup.RefillPriceText.text + ")" : "") + "; buttons: " + buttons);
		}
		GameObject newCan = GameObject.FindGameObjectWithTag("NewCanCanvas");
		// A new-can banner counts as waiting while its fire counter is above zero.
		if (newCan != null && (int)Field(newCan.GetComponent<NewCanScript>(), "animFireCounter") > 0)
			open.Add("new can waiting");
		Console.WriteLine("game popups: " + (open.Count == 0 ? "none" : string.Join("; ", open)));
	}
}
