/*
 * Runs the main-menu screen. Start resets pause state, keeps the screen awake, shows menu ads
 * unless the stored remove-ads flag is set, and leaves only the menu panel visible. The public
 * handlers are button callbacks that switch panels with SetActive, open external pages, start a
 * purchase or quit. Each level button shows the please-wait panel, stores the chosen level in
 * Preferences and then loads scene index 1.
 */
using UnityEngine;
using UnityEngine.UI;
public class CanvasMenu : MonoBehaviour {
    public Animator mainMenuAnim;
    public GameObject pleaseWait;
	public  GameObject menu;
	public  GameObject levelselection;
	public  GameObject help;
	public GameObject like;
   
    public GameObject exit;
	// Use this for initialization
	void Start () {
		// Time scale and audio pause are global and outlive scene loads, so they are reset here in
		// case the previous scene left them paused.
		Time.timeScale=1;
		AudioListener.pause = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (!PlayerPrefsX.GetBool ("cts_unlock_remove_ads")) {
			GSSdk.Instance.ShowBanner ();
			GSSdk.Instance.ShowSequence (ADSequences.AdSequenceMainMenu);
		}
		GSSdk.Instance.LogScreen ("Main menu");

		pleaseWait.SetActive (false);
		menu.SetActive (true);
		levelselection.SetActive (false);
		exit.SetActive (false);
		like.SetActive (false);
		help.SetActive (false);
        // The counter rises on every menu start, so the rate-us animation plays on every third
        // visit (values 3, 6, 9, ...).
        Preferences.Instance.RateUs++;
        if (Preferences.Instance.RateUs % 3 == 0)
        {
            mainMenuAnim.Play("RateUsAnim");
        }
    }

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// The back key only opens the exit confirmation; YesExit quits and NoExit hides it
			// again.
			exit.SetActive(true);
		}
	}

	public void btnBackToMenu(){
		menu.SetActive (true);
		levelselection.SetActive (false);
	}
	public void Play(){
		menu.SetActive (false);
		levelselection.SetActive (true);
		GSSdk.Instance.ShowSequence (ADSequences.AdSequencePlayPressed);
	}
	public void RemoveAdsUp(){
		Debug.Log ("Remove ADs btn pressed");
		// Buys whichever good is first in that list.
		Soomla.Store.StoreInventory.BuyItem (Soomla.SoomlaTest.goods [0].ItemId);

		GSSdk.Instance.LogEvent ("ButtonClick", "MainMenuScreen", "RemoveAds", 0);
	}
	public void Help(){
		help.SetActive (true);
	}
	public void CloseHelp(){
		menu.SetActive (true);
		help.SetActive (false);
	}
    public void MoreFun()
    {
        UnityEngine.Application.OpenURL(GSSdk.Instance.MoreFunURL());
    }
    public void Rate()
    {
        UnityEngine.Application.OpenURL(GSSdk.Instance.RateUsURL());
    }
	public void Exit(){
		exit.SetActive (true);
	}
	public void YesExit(){
		Application.Quit ();
	}
	public void NoExit(){
		menu.SetActive (true);
		exit.SetActive (false);
	}

	public void Later()
	{
		menu.SetActive (true);
		like.SetActive (false);
	}

	public void _1(){
		pleaseWait.SetActive (true);
		GameManager.level2check = false;
		Preferences.Instance.Level = 1;
		Application.LoadLevel (1);
		
	}
	/// <summary>
	/// Same as _1 except that GameManager.level2check is set to true instead of false.
	/// </summary>
	public void _1a()
	{
		pleaseWait.SetActive (true);
		Preferences.Instance.Level = 1;
		Application.LoadLevel (1);
		GameManager.level2check = true;
	}
	public void _2(){
		pleaseWait.SetActive (true);
		Preferences.Instance.Level = 2;
		Application.LoadLevel (1);
	}
	public void _3(){
		pleaseWait.SetActive (true);
		Preferences.Instance.Level = 3;
		Application.LoadLevel (1);
	}
	public void _4(){
		pleaseWait.SetActive (true);
		Preferences.Instance.Level = 4;
		Application.LoadLevel (1);
	}
	public void _5(){
		pleaseWait.SetActive (true);
		Preferences.Instance.Level = 5;
		Application.LoadLevel (1);
	}
	

}
