/*
 * Drives the game with the same command lines that standard input would send through Program.Do,
 * then checks visibility, animator states, timer text, recorded SDK calls, preferences and time
 * scale. xUnit builds a new instance for each test, so each one starts from a freshly booted menu.
 * The helpers find objects by name in the loaded scene, hidden ones included. Waits advance 0.1 s
 * per frame, which sets the timings asserted; for example, the first countdown tick must land
 * between 1.9 and 2.1 seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.Cameras;
using UnitySampleAssets.Vehicles.Car;
using Xunit;

// One class, so the tests run one at a time over the engine's shared state; each starts at the menu.
public class GameTests {
	public GameTests () { Program.Boot (); }

	/// <summary>
	/// Ignores what Program.Do returns, so quitting is checked by calling Program.Do directly.
	/// </summary>
	static void Do (params string[] lines) { foreach (var l in lines) Program.Do (l); }
	/// <summary>
	/// A name missing from the current scene makes Find return null, and the test fails with a
	/// NullReferenceException.
	/// </summary>
	static bool On (string n) { return Program.Find (n).activeSelf; }
	static string Timer () { return Program.Find ("txtTimer").GetComponent<Text> ().text; }
	static string Anim (string n) { return Program.Find (n).GetComponent<Animator> ().state; }
	static string Cam () { return Program.Find ("Car Camera Rig").GetComponent<AutoCam> ().target.parent.gameObject.name; }
	static bool Driven (string n) { return Program.Find (n).GetComponent<CarUserControl> ().enabled; }
	/// <summary>
	/// Matches whole strings, so arguments are part of the call being counted.
	/// </summary>
	static int Count (string call) { return GSSdk.calls.Count (c => c == call); }

	[Fact]
	public void MenuOpensAndRatePromptEveryThirdVisit () {
		Assert.True (On ("menu"));
		Assert.DoesNotContain (new [] { "pleaseWait", "levelselection", "help", "like", "exit" }, On);
		// Booting alone records these three calls, in this order.
		Assert.Equal (new [] { "ShowBanner", "ShowSequence 0", "LogScreen Main menu" }, GSSdk.calls);
		// Each round trip goes through the game scene and back to the menu. The first return is
		// the second visit and shows no prompt; the second return is the third visit and plays
		// RateUsAnim.
		Do ("click _2", "click btnMenu");
		Assert.Null (Anim ("Canvas"));
		Do ("click _2", "click btnMenu");
		Assert.Equal ("RateUsAnim", Anim ("Canvas"));
	}

	[Fact]
	public void MenuNavigation () {
		Do ("click Play");
		Assert.True (On ("levelselection") && !On ("menu"));
		Assert.Contains ("ShowSequence 1", GSSdk.calls);
		Do ("click btnBackToMenu");
		Assert.True (On ("menu") && !On ("levelselection"));
		Do ("click Help");
		Assert.True (On ("help"));
		Do ("click CloseHelp");
		Assert.False (On ("help"));
		// The like panel is shown by hand, since no command opens it.
		Program.Find ("like").SetActive (true);
		Do ("click Later");
		Assert.True (On ("menu") && !On ("like"));
	}

	[Fact]
	public void ExitDialog () {
		Do ("key Escape");
		Assert.True (On ("exit"));
		Do ("click NoExit");
		Assert.False (On ("exit"));
		Do ("click Exit");
		Assert.True (On ("exit"));
		Assert.False (Program.Do ("click YesExit"));
	}

	[Fact]
	public void RemoveAdsIsUnpaidAndAdsStay () {
		// The purchase is refused, so returning to the menu shows the banner again: one ShowBanner
		// from the boot plus one from the return makes two.
		Do ("click RemoveAdsUp", "click _2", "click btnMenu");
		Assert.Equal (new [] { "cts_unlock_remove_ads" }, Soomla.Store.StoreInventory.asked);
		Assert.Contains ("LogEvent ButtonClick MainMenuScreen RemoveAds 0", GSSdk.calls);
		Assert.Equal (2, Count ("ShowBanner"));
	}

	[Fact]
	public void MoreFunAndRateOpenTheSdkAddresses () {
		Do ("click MoreFun");
		Assert.Equal (GSSdk.Instance.MoreFunURL (), Application.url);
		Do ("click Rate");
		Assert.Equal (GSSdk.Instance.RateUsURL (), Application.url);
	}

	[Fact]
	public void ChoosingALevelLoadsTheGame () {
		// Pairs each button with the level it must store. _1a stores level 1 and is the only
		// button that sets level2check, and every choice loads scene 1.
		foreach (var (button, level) in new [] { ("_1", 1), ("_2", 2), ("_3", 3), ("_4", 4), ("_5", 5), ("_1a", 1) }) {
			Program.Boot ();
			Do ("click Play", "click " + button);
			Assert.Equal (1, Application.loadedLevel);
			Assert.Equal (level, Preferences.Instance.Level);
			Assert.Equal (button == "_1a", GameManager.level2check);
		}
		// Checks the last run, _1a.
		Assert.True (On ("endArrow1") && On ("mud1"));
	}

	[Fact]
	public void LevelSetup () {
		// Each row holds the button, the starting timer text, the vehicle the camera follows, one
		// object that must be visible and one that must be hidden.
		foreach (var (button, timer, cam, shown, hidden) in new [] {
				("_1", "150", "PlayerExcavator", "PlayerTruck", "mud1"),
				("_1a", "150", "PlayerTruck", "mud2", "storyTeller"),
				("_2", "170", "PlayerTruck", "mud3", "PlayerPainter"),
				("_3", "250", "PlayerMover", "PlayerMover", "PlayerTruck"),
				("_4", "150", "PlayerMixer", "PlayerMixer", "PlayerRolar"),
				("_5", "150", "PlayerRolar", "PlayerRolar", "PlayerMixer") }) {
			Program.Boot ();
			Do ("click " + button, "wait 1");
			Assert.Equal (timer, Timer ());
			Assert.Equal (cam, Cam ());
			Assert.True (On (shown) && !On (hidden));
			// The end arrow for the stored level is shown for every button except _1.
			Assert.Equal (button != "_1", On ("endArrow" + Preferences.Instance.Level));
		}
		Program.Boot ();
		Do ("click _1", "wait 1");
		Assert.False (Program.Find ("PlayerTruck").GetComponent<TruckControl> ().enabled);
		Assert.True (Program.Find ("PlayerTruck").rigidbody.isKinematic && Driven ("PlayerExcavator") && !Driven ("PlayerTruck"));
		Program.Boot ();
		Do ("click _3");
		Assert.True (Program.Find ("PlayerMixer").rigidbody.isKinematic);
	}

	[Fact]
	public void CountdownAndGameOver () {
		Do ("click _2", "wait 1.9");
		Assert.Equal ("170", Timer ());
		Do ("wait 0.2");
		Assert.Equal ("169", Timer ());
		// Writing 1 into the text skips ahead, so one more second brings it to 0.
		Program.Find ("txtTimer").GetComponent<Text> ().text = "1";
		Do ("wait 1");
		Assert.Equal ("0", Timer ());
		// The game-over dialog opens within the next second, not at 0. Time then freezes, with
		// audio paused, between 1.8 and 2.0 s after it opens.
		Assert.Null (Anim ("CarTiltControlWithButtons"));
		Do ("wait 1");
		Assert.Equal ("dialGameOver 0", Anim ("CarTiltControlWithButtons"));
		Do ("wait 1.8");
		Assert.Equal (1, Time.timeScale);
		Do ("wait 0.2");
		Assert.True (Time.timeScale == 0 && AudioListener.pause);
		Assert.Contains ("ShowSequence 2", GSSdk.calls);
	}

	[Fact]
	public void StoryTellerNearTheTruck () {
		Do ("click _1", "wait 1");
		Assert.False (On ("storyTeller"));
		// (15,0,5) is about 7.07 from the truck at (20,0,0), since the square root of 25 plus 25
		// is about 7.07, and the storyteller shows. (10,0,0) is 10 away, and it hides.
		Do ("move PlayerExcavator 15 0 5");
		Assert.True (On ("storyTeller"));
		Do ("move PlayerExcavator 10 0 0");
		Assert.False (On ("storyTeller"));
	}

	[Fact]
	public void TruckAndExcavatorHandOver () {
		Do ("click _1", "wait 1");
		var pedal = Program.Find ("brakePedal").GetComponent<Scrollbar> ();
		// The pedal is moved off 0.5 so that the reset at each switch can be seen.
		pedal.value = 0.1f;
		Do ("click Truck");
		Assert.Equal ("PlayerTruck", Cam ());
		Assert.Equal (0.5f, pedal.value);
		// The camera switches at once, but control passes to the other vehicle only within the
		// next 0.5 s.
		Assert.False (Driven ("PlayerTruck"));
		Do ("wait 0.5");
		Assert.True (Driven ("PlayerTruck") && !Driven ("PlayerExcavator") && On ("ControlsTruck") && !On ("ControlsExcavator"));
		Assert.Equal (0.7f, Program.Find ("PlayerTruck").rigidbody.drag);
		pedal.value = 0.1f;
		Do ("click Excavator", "wait 0.5");
		Assert.Equal ("PlayerExcavator", Cam ());
		Assert.Equal (0.5f, pedal.value);
		Assert.True (Driven ("PlayerExcavator") && !Driven ("PlayerTruck") && On ("ControlsExcavator") && !On ("ControlsTruck"));
		// The truck's drag is 0.7 while it is driven and 5 once it is parked.
		Assert.Equal (5f, Program.Find ("PlayerTruck").rigidbody.drag);
	}

	[Fact]
	public void PauseAndContinue () {
		Do ("click _2", "click Paused");
		Assert.Equal ("dialPause", Anim ("CarTiltControlWithButtons"));
		Do ("wait 1", "click Continue", "wait 3");
		Assert.Equal ("dialPauseOut", Anim ("CarTiltControlWithButtons"));
		Assert.Equal (1, Time.timeScale);
		// The pause freezes time only after about 2 s; once frozen, the timer text stays the same
		// across waits.
		Do ("click Paused", "wait 2.1");
		Assert.True (Time.timeScale == 0 && AudioListener.pause);
		var timer = Timer ();
		Do ("wait 3");
		Assert.Equal (timer, Timer ());
		Do ("click Continue");
		Assert.True (Time.timeScale == 1 && !AudioListener.pause);
	}

	[Fact]
	public void LevelCompleteInTheEndArrow () {
		// endArrow3 does not complete level 2, but endArrow2 does. Level 2 leaves LevelUnlock at
		// 1.
		Do ("click _2", "wait 1", "enter PlayerTruck endArrow3");
		Assert.Null (Anim ("CarTiltControlWithButtons"));
		Do ("enter PlayerTruck endArrow2");
		Assert.Equal ("levelCompleteAnim", Anim ("CarTiltControlWithButtons"));
		Assert.False (On ("btnPaused"));
		Assert.Equal (1, Preferences.Instance.LevelUnlock);
		Do ("wait 2.1");
		Assert.Equal (0, Time.timeScale);
		// Completing _1a, which is stored as level 1, raises LevelUnlock to 2 and shows btnNext.
		// Completing level 5 shows no btnNext and keeps LevelUnlock at 2.
		Do ("click btnMenu", "click _1a", "wait 1", "enter PlayerTruck endArrow1");
		Assert.Equal (2, Preferences.Instance.LevelUnlock);
		Assert.True (On ("btnNext"));
		Do ("click btnMenu", "click _5", "wait 1", "enter PlayerRolar endArrow5");
		Assert.False (On ("btnNext"));
		Assert.Equal (2, Preferences.Instance.LevelUnlock);
	}

	[Fact]
	public void NextRetryAndMenu () {
		// From _1, the first press of btnNextLevel goes to the _1a variant, still level 1, and the
		// second press goes to level 2.
		Do ("click _1", "click btnNextLevel");
		Assert.True (GameManager.level2check && On ("endArrow1"));
		Assert.Equal (1, Preferences.Instance.Level);
		Do ("click btnNextLevel");
		Assert.Equal (2, Preferences.Instance.Level);
		Do ("wait 3", "click btnRetry");
		Assert.Equal ("170", Timer ());
		Do ("click btnMenu");
		Assert.Equal (0, Application.loadedLevel);
		Assert.True (On ("menu"));
	}

	[Fact]
	public void RemovedAdsAreSkippedOnTheMenuAndAtAFreeze () {
		// The key is set directly, as PlayerPrefsX reads it, and the boot's calls are cleared, so
		// only ads from the two menu visits and the pause freeze are checked.
		PlayerPrefs.SetInt ("cts_unlock_remove_ads", 1);
		GSSdk.calls.Clear ();
		Do ("click _2", "click btnMenu", "click _2", "click Paused", "wait 2.1");
		Assert.Equal (0, Time.timeScale);
		Assert.DoesNotContain ("ShowBanner", GSSdk.calls);
		Assert.DoesNotContain ("ShowSequence 0", GSSdk.calls);
		Assert.DoesNotContain ("ShowSequence 2", GSSdk.calls);
	}
}
