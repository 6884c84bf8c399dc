/*
 * Reads command-line options, builds the registered scenes, then reads standard input one line at
 * a time and turns each line into simulated input: taps, swipes, drags, key presses, shakes, focus
 * or pause changes, ad closing and text entry. After each command the engine runs one or more
 * frames. `show` prints the active screen by looking up objects through names, tags and
 * components. `Main` sets the prefs file and the scene-load hook before the first scene starts. On
 * end of input or `quit` it sends the quit message before saving prefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The host: builds the start scene and plays the game from commands typed one a line on standard input.
// dotnet run --project example [-- --seed N --prefs FILE --test-mode]
//   --seed N      seeds Random;  --prefs FILE  keeps PlayerPrefs in FILE (default prefs.txt in the current folder)
//   --test-mode   sets GamePlayData.testMode on the start scene's GameScripts
public static class Program
{
	/// <summary>
	/// Keyed by command word. It is only read to build error text when `Command` rejects a line: a
	/// known word gets its usage form, and an unknown word gets the list of all keys.
	/// </summary>
	static readonly Dictionary<string, string> usage = new Dictionary<string, string>
	{
		{ "run", "run SECONDS" }, { "click", "click NAME" }, { "tap", "tap NAME|TAG  or  tap X Y" },
		{ "swipe", "swipe NAME left|right" }, { "drag", "drag X1 X2 Y" }, { "key", "key escape" }, { "shake", "shake" },
		{ "focus", "focus on|off" }, { "pause", "pause on|off" }, { "ad", "ad close" }, { "type", "type NAME TEXT" },
		{ "show", "show" }, { "quit", "quit" }
	};

	/// <summary>
	/// Returns 2 on a bad option and 0 after input ends. A `--seed` or `--prefs` given as the last
	/// argument has no value, so it falls to the usage branch. A seed that is not an integer makes
	/// `int.Parse` throw.
	/// </summary>
	public static int Main(string[] args)
	{
		string prefs = "prefs.txt";
		bool testMode = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--seed" && i + 1 < args.Length)
				UnityEngine.Random.InitState(int.Parse(args[++i], CultureInfo.InvariantCulture));
			else if (args[i] == "--prefs" && i + 1 < args.Length)
				prefs = args[++i];
			else if (args[i] == "--test-mode")
				testMode = true;
			else
			{
				Console.Error.WriteLine("usage: Example [--seed N] [--prefs FILE] [--test-mode]");
				return 2;
			}
		}
		// Set before any scene is registered or started, so every prefs read by the start scene
		// comes from this file.
		PlayerPrefs.FilePath = prefs;
		// Hooked before `Engine.Start` so the start scene's own load is printed too.
		Engine.SceneLoaded += name => Console.WriteLine("[scene] " + name);
		Scenes.RegisterAll(testMode);
		Engine.Start(StartScene.Name);
		string line;
		// Stops at end of input or at a line that is just `quit`, surrounding spaces ignored.
		// Blank lines are skipped without being echoed.
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			if (!Command(words))
				Console.WriteLine(usage.ContainsKey(words[0]) ? "usage: " + usage[words[0]] : "unknown command: " + words[0] + " (commands: " + string.Join(", ", usage.Keys) + ")");
		}
		// The quit line is not echoed inside the loop. A non-null line here means `quit` ended the
		// loop rather than end of input.
		if (line != null)
			Console.WriteLine("> quit");
		// Sent before `PlayerPrefs.Save` so prefs written by quit handlers reach the file.
		Engine.SendApplicationQuit();
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Matches on the command word plus the word count, so `tap 10 20` becomes `tap/3` and `tap
	/// Drop` becomes `tap/2`. It returns false only for a wrong shape or an unparsable number, and
	/// then `Main` prints usage. A missing target prints its own message and still returns true.
	/// </summary>
	public static bool Command(string[] w)
	{
		float x, y, z;
		switch (w[0] + "/" + w.Length)
		{
			case "run/2":
				if (!Number(w[1], out x))
					return false;
				Engine.Run(x);
				return true;
			case "click/2":
				Click(w[1]);
				return true;
			case "tap/2":
				// A tap on a named object: no horizontal movement, two moved frames.
				return Touch(w[1], 0, 2);
			case "tap/3":
				if (!Number(w[1], out x) || !Number(w[2], out y))
					return false;
				Gesture(new Vector2(x, y), new Vector2(x, y), 0);
				return true;
			case "swipe/3":
				// Left is -300 pixels and right is +300, spread over 5 moved frames.
				return (w[2] == "left" || w[2] == "right") && Touch(w[1], w[2] == "left" ? -300 : 300, 5);
			case "drag/4":
				// The word order is x1, x2, y, so the second number goes into z and becomes the
				// end x. Both ends share y.
				if (!Number(w[1], out x) || !Number(w[2], out z) || !Number(w[3], out y))
					return false;
				Gesture(new Vector2(x, y), new Vector2(z, y), 10);
				return true;
			case "key/2":
				if (w[1] != "escape")
					return false;
				// The key is held down for exactly one `Engine.Step`.
				Input.SetKeyDown(KeyCode.Escape);
				Engine.Step();
				return true;
			case "shake/1":
				Shake();
				return true;
			case "focus/2":
			case "pause/2":
				if (w[1] != "on" && w[1] != "off")
					return false;
				// The engine-level callback goes first, then the native-style message. `focus off`
				// sends ApplicationWillResignActive, `pause off` sends ApplicationDidBecomeActive,
				// `focus on` sends ApplicationDidBecomeActive, and `pause on` sends
				// ApplicationDidEnterBackground. The argument is didBecomeActiveFromBackground for
				// pause and didBecomeActive for focus.
				if (w[0] == "focus")
					Engine.SendApplicationFocus(w[1] == "on");
				else
					Engine.SendApplicationPause(w[1] == "on");
				// The native side's app-state message to the kept EventListener.
				GameObject native = GameObject.Find("EventListener");
				if (native != null)
					native.SendMessage(w[1] == "off" ? (w[0] == "focus" ? "ApplicationWillResignActive" : "ApplicationDidBecomeActive") : w[0] == "focus" ? "ApplicationDidBecomeActive" : "ApplicationDidEnterBackground", w[0] == "pause" ? "didBecomeActiveFromBackground" : "didBecomeActive");
				return true;
			case "ad/2":
				if (w[1] != "close")
					return false;
				if (!AdStandIns.AdStandIns.CloseShowingAd())
					Console.WriteLine("no ad is showing");
				return true;
			case "show/1":
				Show();
				return true;
		}
		// Handled outside the switch because the text can have any number of words. The words
		// after the name are rejoined with single spaces, so runs of spaces or tabs collapse, and
		// `type Name` alone sets an empty text. No frame is run.
		if (w[0] == "type" && w.Length >= 2)
		{
			GameObject go = GameObject.Find(w[1]);
			InputField input = go == null ? null : go.GetComponent<InputField>();
			if (input == null)
				Console.WriteLine("no active input field named " + w[1]);
			else
				input.text = string.Join(" ", w, 2, w.Length - 2);
			return true;
		}
		return false;
	}

	static bool Number(string s, out float value)
	{
		// The invariant culture makes `0.5` parse the same under any locale. Float style accepts a
		// sign, a decimal point and an exponent.
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	// A button press (its onClick, when interactable) or a toggle's flip, then one frame.
	static void Click(string name)
	{
		// Name lookup finds only active objects. When an object has both a Button and a Toggle,
		// the button wins.
		GameObject go = GameObject.Find(name);
		Button button = go == null ? null : go.GetComponent<Button>();
		Toggle toggle = go == null ? null : go.GetComponent<Toggle>();
		// A disabled button prints its message but does not return, so one frame still runs. Only
		// an unknown object or a non-button skips the frame.
		if (button != null && (!button.interactable || !button.enabled))
			Console.WriteLine(name + " is not interactable");
		else if (button != null)
			button.onClick.Invoke();
		else if (toggle != null)
			toggle.isOn = !toggle.isOn;
		else
		{
			Console.WriteLine(go == null ? "no active object named " + name : name + " is not a button");
			return;
		}
		Engine.Step();
	}

	// A touch on the object found by name (else by tag), moved by dx pixels over the given frames.
	static bool Touch(string nameOrTag, float dx, int frames)
	{
		// With no active object of that name, the tag is tried. The first tagged object is kept
		// unless it is hidden and a later one is visible. For tagged A (hidden), B (visible), C
		// (visible), the result is B.
		GameObject go = GameObject.Find(nameOrTag);
		if (go == null)
			foreach (GameObject tagged in GameObject.FindGameObjectsWithTag(nameOrTag))
				if (go == null || !Visible(go) && Visible(tagged))
					go = tagged;
		if (go == null)
		{
			Console.WriteLine("no active object named or tagged " + nameOrTag);
			return true;
		}
		Collider2D box = go.GetComponent<Collider2D>();
		// Aims at the collider's centre when there is one, so a sprite whose pivot is offset from
		// its box is still hit inside the box.
		Vector3 p = Camera.main.WorldToScreenPoint(box != null ? box.bounds.center : go.transform.position);
		Gesture(new Vector2(p.x, p.y), new Vector2(p.x + dx, p.y), frames);
		return true;
	}

	// A tagged object that still shows (a tapped drop hides before it goes) is the one a player taps.
	static bool Visible(GameObject go)
	{
		// Searches the object itself and its children. An object with no renderer counts as not
		// visible.
		Renderer renderer = go.GetComponentInChildren<Renderer>();
		return renderer != null && renderer.enabled;
	}

	// Finger (and mouse) down at from for a frame, moved to to over the given frames, then up at to.
	static void Gesture(Vector2 from, Vector2 to, int frames)
	{
		Input.SetTouch(from, TouchPhase.Began);
		Input.SetMouse(from, true, false);
		Engine.Step();
		for (int i = 1; i <= frames; i++)
		{
			Vector2 p = Vector2.Lerp(from, to, (float)i / frames);
			Input.SetTouch(p, TouchPhase.Moved);
			Input.SetMouse(p, false, false);
			Engine.Step();
		}
		Input.SetTouch(to, TouchPhase.Ended);
		Input.SetMouse(to, false, true);
		Engine.Step();
	}

	// One jolt of the phone: half a second tilted 0.8 away from the resting direction, then back in two
	// half-second steps small enough not to read as shakes themselves.
	static void Shake()
	{
		Vector3 rest = Input.acceleration;
		// Uses the unit direction when the reading is non-trivial and the raw y otherwise. The x
		// value below is then chosen so each tilt has length 1.
		float y = rest.sqrMagnitude > 0.005f ? rest.normalized.y : rest.y;
		// Moves 0.8 toward the other sign. For a resting y of -1, the jolt is -0.2 and the return
		// step is (-0.2 + -1) / 2 = -0.6, each held for 30 frames.
		float jolt = y >= 0 ? y - 0.8f : y + 0.8f;
		foreach (float step in new[] { jolt, (jolt + y) / 2 })
			for (int i = 0; i < 30; i++)
			{
				Input.SetAcceleration(new Vector3(Mathf.Sqrt(1 - step * step), step, 0));
				Engine.Step();
			}
		// The original reading is restored, then half a second runs so the game settles before the
		// next command.
		Input.SetAcceleration(rest);
		Engine.Run(0.5f);
	}

	// The active screen: scene, texts, toggles and inputs, lives, open popups, then the game's own parts.
	static void Show()
	{
		Console.WriteLine("scene: " + Engine.ActiveSceneName);
		// Newlines in texts are replaced so each label stays on one output line.
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
			Console.WriteLine("  " + text.name + ": " + text.text.Replace("\n", " "));
		foreach (Toggle toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
			Console.WriteLine("  " + toggle.name + ": " + (toggle.isOn ? "on" : "off"));
		foreach (InputField input in UnityEngine.Object.FindObjectsOfType<InputField>())
			Console.WriteLine("  " + input.name + ": \"" + input.text + "\"");
		List<string> buttons = new List<string>();
		foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
			buttons.Add(button.name + (button.interactable && button.enabled ? "" : " (off)"));
		Console.WriteLine("buttons: " + string.Join(", ", buttons));
		GameLoadScript load = UnityEngine.Object.FindObjectOfType<GameLoadScript>();
		if (load != null)
			Console.WriteLine("loading bar: " + Mathf.RoundToInt(GameObject.Find("LoadingBar").GetComponent<RectTransform>().sizeDelta.x) + "/725, tips:" + Tips(load.GetComponent<Animator>()));
		GameObject lives = GameObject.FindGameObjectWithTag("LivesView");
		if (lives != null)
			Console.WriteLine("lives: " + Lives(lives.transform.Find("LivesContainer")));
		ShakeScript shake = UnityEngine.Object.FindObjectOfType<ShakeScript>();
		if (shake != null)
			Console.WriteLine("volume: " + AudioListener.volume + ", bubbles: " + shake.bubbles.GetComponent<ParticleSystem>().emissionRate);
		List<string> open = new List<string>();
		foreach (string popup in new[] { "Shop", "NoLivesPopUp", "HowToPlay", "CanPage", "PleaseWait", "Poster" })
			if (GameObject.Find(popup) != null)
				open.Add(popup == "HowToPlay" ? "HowToPlay (page " + (GameObject.Find(popup).GetComponent<Animator>().GetFloat("Page") + 0f) + ")" : popup);
		GameObject fridge = GameObject.FindGameObjectWithTag("CanFridge");
		// The fridge starts at x 1925. It counts as open once it has slid left past 540.
		if (fridge != null && fridge.transform.position.x < 540)
			open.Add("Fridge (owned cans: " + OwnedCans(fridge.GetComponent<FridgeScript>()) + ")");
		GameObject fridgeButton = GameObject.FindGameObjectWithTag("FridgeButton");
		if (fridgeButton != null && Shaking(fridgeButton.GetComponent<Animator>(), "Pulse", "StopPulse"))
			Console.WriteLine("fridge button: pulsing (new cans)");
		// In the game scene the `open` line is skipped when empty, because `GamePlayScene.Show`
		// prints its own popup line after it.
		if (Engine.ActiveSceneName == "GamePlayScene")
		{
			if (open.Count > 0)
				Console.WriteLine("open: " + string.Join(", ", open));
			GamePlayScene.Show();
		}
		else
			Console.WriteLine("open: " + (open.Count == 0 ? "none" : string.Join(", ", open)));
	}

	/// <summary>
	/// Checks animator flags Tut1 to Tut6. Each set flag adds " TutN", so the result is empty or
	/// starts with a space.
	/// </summary>
	static string Tips(Animator animator)
	{
		string tips = "";
		for (int i = 1; i <= 6; i++)
			if (animator.GetBool("Tut" + i))
				tips += " Tut" + i;
		return tips;
	}

	// Each heart as the lives view drew it: full, empty, filling (with its fill) or the extra life.
	static string Lives(Transform container)
	{
		List<string> hearts = new List<string>();
		for (int i = 0; i < container.childCount; i++)
		{
			Transform life = container.GetChild(i);
			SpriteRenderer full = life.Find("Full").GetComponent<SpriteRenderer>();
			bool empty = life.Find("Empty").GetComponent<SpriteRenderer>().enabled;
			if (i == container.childCount - 1)
				hearts.Add(full.enabled ? "+extra" : "");
			else if (full.enabled && empty)
				hearts.Add("filling " + Mathf.RoundToInt(full.material.GetFloat("_Fill") * 100) + "%");
			else
				hearts.Add(full.enabled ? "full" : "empty");
		}
		return string.Join(" ", hearts).Trim();
	}

	/// <summary>
	/// A can counts as owned when its own image shows the same sprite as its first child's image.
	/// The menu builder starts every can on a shared locked sprite, so this reads "none" until the
	/// game swaps it.
	/// </summary>
	static string OwnedCans(FridgeScript fridge)
	{
		List<string> owned = new List<string>();
		foreach (GameObject can in fridge.canArray)
			if (can.GetComponent<Image>().sprite == can.transform.GetChild(0).GetComponent<Image>().sprite)
				owned.Add(can.name + (Shaking(can.GetComponent<Animator>(), "ShakeOn", "ShakeOff") ? " (new, shaking)" : ""));
		return owned.Count == 0 ? "none" : string.Join(" ", owned);
	}

	static bool Shaking(Animator animator, string on, string off)
	{
		// A missing animator counts as not shaking. Both flags are read, so "on" only counts while
		// "off" is unset.
		return animator != null && animator.GetBool(on) && !animator.GetBool(off);
	}
}
