// Stand-ins for the ad and analytics SDK (GSSdk), the store's billing (Soomla.Store) and PlayerPrefsX.
// The SDK records and prints each call; the store never takes a payment.
using System.Collections.Generic;
using UnityEngine;

public static class ADSequences { public const int AdSequenceMainMenu = 0, AdSequencePlayPressed = 1; }

public class GSSdk {
	public static readonly GSSdk Instance = new GSSdk ();
	public static List<string> calls = new List<string> ();
	void Record (string c) { calls.Add (c); Debug.Log ("GSSdk: " + c); }
	public void ShowBanner () { Record ("ShowBanner"); }
	public void HideBanner () { Record ("HideBanner"); }
	public void ShowSequence (int s) { Record ("ShowSequence " + s); }
	public void LogScreen (string s) { Record ("LogScreen " + s); }
	public void LogEvent (string a, string b, string c, int v) { Record ("LogEvent " + a + " " + b + " " + c + " " + v); }
	public string MoreFunURL () { return "https://example.com/more-fun"; }
	public string RateUsURL () { return "https://example.com/rate-us"; }
}

public static class PlayerPrefsX {
	public static bool GetBool (string name) { return PlayerPrefs.GetInt (name) == 1; }
}

namespace Soomla.Store {
	public class VirtualGood { public string ItemId; }
	public static class StoreInventory {
		public static List<string> asked = new List<string> ();
		// Unpaid: the purchase is recorded and refused, and nothing is unlocked.
		public static void BuyItem (string itemId) { asked.Add (itemId); Debug.Log ("Store: " + itemId + " not bought: unpaid"); }
	}
}
