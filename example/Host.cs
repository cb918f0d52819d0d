// The host's part, not the game's: the frames of the level that Level builds and a player's
// touches on it, as the buttons of the scene would send them; after each command, one line of
// what the screen shows. A touch on a hidden or inactive control does nothing and says so.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command checks that its control could be touched (active, not covered, and for an ETCButton
/// visible and activated) before calling the GameController method that control would call; State
/// reads the outcome back from the scene by name.
/// </summary>
public class Host
{
	public readonly GameController game;
	readonly Transform root, gui;
	/// <summary>
	/// Per audio source, how many entries of its played list earlier State calls have already
	/// reported.
	/// </summary>
	readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>();

	public Host(int grenades)
	{
		game = Level.Build(grenades);
		root = game.transform;
		gui = root.FindChild("GUICanvas");
	}

	// Runs the frames of that many seconds, with the touch held in each.
	public static void Run(float seconds, Action touch = null)
	{
		// Whole frames of Level.Frame: 1.5 seconds gives 1.5 / 0.02 = 75 frames, Run(Level.Frame)
		// gives one, and zero or less gives none.
		for (int i = (int)Math.Round(seconds / Level.Frame); i > 0; i--) {
			// The touch comes before the step so that frame's scripts see it; Engine.Step clears
			// input afterwards, so a held touch repeats every frame.
			touch?.Invoke();
			Engine.Step(Level.Frame);
		}
	}

	// Does one command; says why when the touch did nothing.
	public string Do(string command)
	{
		// Empty entries are dropped, so doubled spaces are harmless; Number parses with the
		// invariant culture, so 0.5 reads the same in any locale.
		string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w[0]) {
		case "wait": Run(Number(1)); return null;
		case "fire": return Fire(Number(1));
		case "up": return Press("AniUp", game.PlayerUp_OnDown);
		case "down": return Press("AniDown", game.PlayerDown_OnDown);
		case "left": return Press("AniLeft", game.MoveLeft_OnDown);
		case "right": return Press("AniRight", game.MoveRight_OnDown);
		case "zoomin": return Press("ZoomIn", game.ZoomIn);
		case "zoomout": return Press("ZoomOut", game.ZoomOut);
		case "guns": return Press("SwitchGun", game.showGunView);
		// Reload and grenade are not ETCButtons, so only their reachability is checked.
		case "reload": return Tap(gui.FindChild("AmmoView").FindChild("ReloadButton"), game.ForceReloadAmmo);
		case "grenade": return Tap(gui.FindChild("GrenadeBtn"), game.ThrowGrenerade);
		case "gun":
			// Level names each GunView item after its Constants.Gun value, so this finds the item
			// of that value; a number with no enum name turns into digits, matches no child and
			// gets Tap's not-shown answer.
			Transform item = gui.FindChild("GunView").FindChild(((Constants.Gun)Number(1)).ToString());
			return Tap(item, () => item.GetComponent<GunItemController>().OnClick());
		case "aim":
			Input.axes["Mouse X"] = Number(1);
			Input.axes["Mouse Y"] = Number(2);
			Run(Level.Frame);
			return null;
		case "pause": return Tap(gui, game.PauseGame);
		// Pause and Setting lie outside GUICanvas, so their controls need only be active; no view
		// covers them.
		case "resume": return Tap(root.FindChild("Pause"), game.ResumeGame);
		case "settings": return Tap(root.FindChild("Pause"), game.ShowSettingView);
		case "quit": return Tap(root.FindChild("Pause"), game.QuitGame);
		case "sound": return Tap(root.FindChild("Setting"), game.SetSound);
		case "close": return Tap(root.FindChild("Setting"), game.CloseSettingView);
		case "music":
			return Tap(root.FindChild("Setting"), () => {
				Setting().FindChild("slideBgMusic").GetComponent<Slider>().value = Number(1);
				game.SetBackgroundMusic();
			});
		case "back":
			Input.keysDown.Add(KeyCode.Escape);
			Run(Level.Frame);
			return null;
		case "ad":
			// Stays null unless the callback runs before ShowInterstitial returns.
			string result = null;
			UnityAdsRewarded.ShowInterstitial(r => result = "ad " + (UnityAdsRewarded.Events)r);
			return result;
		}
		return "unknown command";
	}

	// Held: the button sends Shoot_OnDown each frame it can be touched, and Shoot_OnUp at the end.
	string Fire(float seconds)
	{
		// Checked once first, so an untouchable button sends neither Shoot_OnDown nor Shoot_OnUp.
		if (!Usable("Fire")) return "Fire is hidden or inactive";
		Run(seconds, () => {
			// Rechecked each frame: a view opening mid-hold stops the downs, yet the hold runs its
			// full time and still ends with Shoot_OnUp.
			if (Usable("Fire")) game.Shoot_OnDown();
		});
		game.Shoot_OnUp();
		return null;
	}

	bool Usable(string button)
	{
		ETCButton b = gui.FindChild(button).GetComponent<ETCButton>();
		return Reachable(b.transform) && b.visible && b.activated;
	}

	// An open view (Lose, Win, Pause, Setting) covers the HUD beneath it.
	bool Reachable(Transform control)
	{
		if (control == null || !control.gameObject.activeInHierarchy) return false;
		// Only controls under GUICanvas can be covered: with Setting open, its sound and close
		// respond while every HUD control reports covered.
		for (Transform t = control; t != null; t = t.parent)
			if (t == gui) return !new[] { "Lose", "Win", "Pause", "Setting" }.Any(v => root.FindChild(v).gameObject.activeSelf);
		return true;
	}

	string Press(string button, Action action)
	{
		if (!Usable(button)) return button + " is hidden or inactive";
		action();
		return null;
	}

	string Tap(Transform control, Action action)
	{
		if (!Reachable(control)) return (control == null ? "it" : control.name) + " is not shown or covered";
		action();
		return null;
	}

	Transform Setting() => root.FindChild("Setting").FindChild("Panel");
	static string Text(Transform t) => t.GetComponent<Text>().text;
	static string Shown(Transform t) => string.Join(" ", t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name));

	public string State()
	{
		PlayerController hunter = GameObject.Find("Hunter").GetComponent<PlayerController>();
		Transform ammo = gui.FindChild("AmmoView");
		List<string> views = new List<string>();
		foreach (string view in new[] { "Lose", "Pause" })
			if (root.FindChild(view).gameObject.activeSelf) views.Add(view);
		Transform win = root.FindChild("Win").FindChild("Panel");
		if (win.parent.gameObject.activeSelf) {
			// Blue 0 reads yellow; otherwise red below 1 reads grey, else white: (1, 0.9, 0) is
			// yellow, (0.5, 0.5, 0.5) grey, (1, 1, 1) white.
			string Star(string name) { Color c = win.FindChild(name).GetComponent<Image>().color; return c.b == 0f ? "yellow" : c.r < 1f ? "grey" : "white"; }
			views.Add($"Win(victory {Star("starVictory")}, headshots {Star("starHeadShot")} {Text(win.FindChild("textHeadshot"))}, time {Star("starTargetTime")} {Text(win.FindChild("textTime"))})");
		}
		if (root.FindChild("Setting").gameObject.activeSelf)
			views.Add($"Setting(sound {Text(Setting().FindChild("btnSound").FindChild("Text"))}, music {Setting().FindChild("slideBgMusic").GetComponent<Slider>().value})");
		Transform gunView = gui.FindChild("GunView");
		if (gunView.gameObject.activeSelf)
			views.Add("GunView(" + string.Join(" ", gunView.Cast<Transform>().Select(g => g.name + (g.FindChild("Selected").gameObject.activeSelf ? "*" : ""))) + ")");
		Transform eye = gui.FindChild("EyeView");
		if (eye.gameObject.activeSelf) views.Add("EyeView(" + Shown(eye) + ")");

		// A destroyed enemy converts to false and reads gone; status 1 reads dead.
		string enemies = string.Join(", ", game.enemies.Select(e => e.name + " "
			+ (!e ? "gone" : e.GetComponent<EnemyController>().status == 1 ? "dead" : e.GetComponent<EnemyController>().health + " at " + e.position)));
		List<AudioSource> sources = game.audioSources.Concat(game.enemies.Where(e => e).Select(e => e.GetComponent<AudioSource>())).ToList();
		// Each source skips what was heard: with 3 clips played and 2 already reported, only the
		// third is listed; an unseen source starts at 0, and destroyed enemies' sources are left
		// out.
		string sounds = string.Join(" ", sources.SelectMany(s => s.played.Skip(heard.GetValueOrDefault(s))).Select(c => c.name));
		// Recorded after listing, so the next State begins after these clips.
		sources.ForEach(s => heard[s] = s.played.Count);

		// Argument 15, the loss count, is shown after the stars; music is the volume of the game's
		// second source.
		return string.Format(CultureInfo.InvariantCulture,
			"t={0:0.00} | hunter {1} | controls: {2} | ammo {3}{4} | fov {5} | grenades {6} | stars {7}, losses {15} | views: {8} | audio {9}, music {10:0.00} | {11} | sounds: {12}{13}{14}",
			Time.time, hunter.status == 1 ? "down" : (hunter.isLeft ? "left" : "right") + (hunter.isUp ? " up" : " crouched"),
			string.Join(" ", Level.Buttons.Where(Usable)), Text(ammo.FindChild("Text")), ammo.FindChild("ReloadButton").gameObject.activeSelf ? " reload!" : "",
			root.FindChild("MainCamera").GetComponent<Camera>().fieldOfView, Text(gui.FindChild("GrenadeBtn").FindChild("Text")),
			Text(gui.FindChild("StarView").FindChild("Text")), string.Join(" ", views), AudioListener.pause ? "paused" : "on",
			game.audioSources[1].volume, enemies, sounds,
			Application.loadedLevel == null ? "" : " | level " + Application.loadedLevel, Application.hasQuit ? " | quit" : "",
			EncryptedPlayerPrefs.GetInt(Constants.DATAKEY_LOSE_TIMES));
	}
}
