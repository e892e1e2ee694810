// The start: does the engine's part. It builds the two scenes in code, steps the frames and passes
// on the commands read from standard input (see README.md).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.Cameras;
using UnitySampleAssets.Vehicles.Car;

public static class Program {
	static void Main () {
		Boot ();
		string l;
		// The loop stops at the end of input, or when Do returns false after the game calls
		// Application.Quit.
		while ((l = Console.ReadLine ()) != null && Do (l)) { }
	}

	// Fresh engine state and stored preferences, then the main menu.
	public static void Boot () {
		// These resets come before the load because the menu's Start, which runs in the Frame
		// below, records SDK calls right away. Calling Boot again in the same process then starts
		// from the same state.
		PlayerPrefs.ints.Clear ();
		GSSdk.calls.Clear ();
		Soomla.Store.StoreInventory.asked.Clear ();
		GameManager.level2check = false;
		Application.quit = false;
		Application.url = null;
		// Scene 0 builds the menu and any other number builds the game scene. Frame calls this
		// only after it has cleared the old objects and timers.
		Application.buildScene = n => { if (n == 0) Menu (); else Game (); };
		// LoadLevel only marks the scene as pending. The zero-time frame after it builds the scene
		// and runs its Start methods.
		Application.LoadLevel (0);
		Application.Frame (0);
	}

	static GameObject Obj (string n, bool on = true) { var g = new GameObject (n); g.SetActive (on); return g; }
	static T Add<T> (string n) where T : Component, new () { return Obj (n).AddComponent<T> (); }

	public static void Menu () {
		var m = Add<CanvasMenu> ("Canvas");
		m.mainMenuAnim = m.gameObject.AddComponent<Animator> ();
		m.pleaseWait = Obj ("pleaseWait"); m.menu = Obj ("menu"); m.levelselection = Obj ("levelselection");
		m.help = Obj ("help"); m.like = Obj ("like"); m.exit = Obj ("exit");
	}

	public static void Game () {
		Add<Text> ("txtTimer"); Add<Animator> ("CarTiltControlWithButtons"); Add<AutoCam> ("Car Camera Rig");
		Obj ("btnPaused"); Add<Scrollbar> ("brakePedal");
		var m = Add<GameManager> ("GameManager");
		// Each vehicle sits 20 units further along x, with index 0 at the origin, and starts
		// parked. Its CamTarget child is what the camera gets, so the target's parent names the
		// vehicle that Show and the tests read.
		var v = new [] { "PlayerExcavator", "PlayerTruck", "PlayerRolar", "PlayerMover", "PlayerPainter", "PlayerMixer" }.Select ((n, i) => {
			var g = Obj (n);
			g.AddComponent<CarUserControl> ().enabled = false;
			g.AddComponent<TruckControl> (); g.AddComponent<Rigidbody> ();
			g.transform.position = new Vector3 (20 * i, 0, 0);
			Obj ("CamTarget").transform.parent = g.transform;
			return g;
		}).ToArray ();
		m.ControlsExcavator = Obj ("ControlsExcavator"); m.ControlsTruck = Obj ("ControlsTruck");
		// Five arrows, endArrow1 to endArrow5, each with a Collider so that the enter command has
		// one to pass to OnTriggerEnter. All of them start hidden.
		m.endArrow = Enumerable.Range (1, 5).Select (i => Add<Collider> ("endArrow" + i).gameObject).ToArray ();
		foreach (var a in m.endArrow) a.SetActive (false);
		m.mud1 = Obj ("mud1", false); m.mud2 = Obj ("mud2", false); m.mud3 = Obj ("mud3", false);
		m.storyTeller = Obj ("storyTeller"); m.btnNext = Obj ("btnNext");
		m.excavator = v[0].transform; m.truck = v[1].transform;
		m.Ptruck = v[1]; m.Prolar = v[2]; m.pmover = v[3]; m.ppainter = v[4]; m.pmixer = v[5];
	}

	// An object of the loaded scene, hidden or not.
	public static GameObject Find (string n) { return GameObject.all.Find (g => g.name == n); }

	// Runs one command, then a frame with no time passing; false once the game has quit.
	public static bool Do (string line) {
		var a = line.Split (' ');
		switch (a[0]) {
		case "click":
			// Calls the named public method on every script of every active object, in creation
			// order, and skips scripts that lack it. The array snapshot lets a handler load, add
			// or hide objects without breaking the loop.
			foreach (var b in GameObject.all.Where (g => g.activeSelf).SelectMany (g => g.comps.OfType<MonoBehaviour> ()).ToArray ())
				b.GetType ().GetMethod (a[1])?.Invoke (b, null);
			break;
		// The key stays down only through the frame run at the end of this command, since Frame
		// clears it after Update.
		case "key": Input.down = Enum.Parse<KeyCode> (a[1]); break;
		// Each frame moves 0.1 s: "wait 1.9" runs 19 frames, and "wait 0.25" gives 2.5, which
		// Math.Round turns into 2.
		case "wait": for (int i = 0; i < Math.Round (float.Parse (a[1]) * 10); i++) Application.Frame (0.1f); break;
		case "move":
			var f = a.Skip (2).Select (float.Parse).ToArray ();
			Find (a[1]).transform.position = new Vector3 (f[0], f[1], f[2]); break;
		case "enter":
			GameObject o = Find (a[1]), t = Find (a[2]);
			// A hidden object neither sends nor receives the trigger. The target's Collider comes
			// back as null if it has none.
			if (o.activeSelf && t.activeSelf) o.SendMessage ("OnTriggerEnter", t.GetComponent<Collider> ());
			break;
		case "show": Console.Write (Show ()); break;
		}
		// Every line, even an unknown command, ends with one zero-time frame, so scripts update
		// and any scene load requested by the command happens here.
		Application.Frame (0);
		return !Application.quit;
	}

	/// <summary>
	/// Leaves out the label only when the value is null; an empty string still prints the label.
	/// </summary>
	static string Part (string label, object v) { return v == null ? "" : " " + label + " " + v; }

	public static string Show () {
		var p = Preferences.Instance;
		var s = $"scene {Application.loadedLevel} level {p.Level} unlocked {p.LevelUnlock} timeScale {Time.timeScale} audioPaused {AudioListener.pause} url {Application.url}\n";
		// Lists only root objects; each vehicle's CamTarget appears through the camera's target
		// instead.
		foreach (var g in GameObject.all.Where (g => g.transform.parent == null)) {
			var c = g.GetComponent<CarUserControl> ();
			s += g.name + (g.activeSelf ? "" : " hidden") + Part ("text", g.GetComponent<Text> ()?.text)
				+ Part ("anim", g.GetComponent<Animator> ()?.state) + Part ("target", g.GetComponent<AutoCam> ()?.target?.parent.gameObject.name)
				+ Part ("is", c == null ? null : c.enabled ? "driven" : "parked") + "\n";
		}
		return s;
	}
}
