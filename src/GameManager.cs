/*
 * Runs one play session of a construction-vehicle level. On start it reads the current level
 * number from Preferences, writes a starting countdown into the timer text, and picks which
 * vehicles are active and which one the camera follows. A repeating timer call counts that
 * on-screen number down each second and shows the game-over dialog once it would drop below zero.
 * Switching between excavator and truck happens in two steps: the public activate method retargets
 * the camera and centres every scrollbar, then a delayed call half a second later swaps the
 * control panels and the CarUserControl scripts. Pause, game over and level complete each play a
 * canvas animation and start a coroutine that freezes time two seconds later, which Continue can
 * cancel; the static level2check flag survives scene reloads and splits level 1 into an excavator
 * phase and a truck phase.
 */
using UnityEngine;
using UnitySampleAssets.Cameras;
using UnitySampleAssets.Vehicles.Car;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// These static references are filled by name lookup in Start, so they keep pointing at the
    /// previous scene's objects until Start runs again after a reload.
    /// </summary>
    public static GameObject PlayerExcavator = null;
    public static GameObject PlayerTruck;
    public static GameObject PlayerRolar;
    public static GameObject PlayerMover;
    public static GameObject PlayerPainter;
    public static GameObject PlayerMixer;
    public GameObject ControlsExcavator;
    public GameObject ControlsTruck;
    public GameObject[] endArrow;
    public GameObject mud1;
    public GameObject mud2;
    public GameObject mud3;
    public Transform excavator, truck;
    public GameObject storyTeller;
    public GameObject btnNext;
    bool loadFlag;
    int successfulyPlaced = 0;
    /// <summary>
    /// Static, so it outlives LoadLevel: on level 1, false selects the excavator phase and true
    /// selects the truck phase.
    /// </summary>
    public static bool level2check = false;
    public GameObject Ptruck;
    public GameObject Prolar;
    public GameObject pmover;
    public GameObject ppainter;
    public GameObject pmixer;




    Animator animationCanvas;
    Text txtTimer;


	// Use this for initialization
	void Start ()
	{
        //--tutorials
        storyTeller.SetActive(false);
        // Time.timeScale and the audio pause persist across scene loads, and setTimeScale leaves
        // them at 0 and paused, so they are restored here.
        Time.timeScale = 1.0f;
        AudioListener.pause = false;
        GSSdk.Instance.HideBanner();
        GSSdk.Instance.LogScreen("Play level: " + Preferences.Instance.Level);
        
        txtTimer = GameObject.Find ("txtTimer").GetComponent<Text>();
        // The countdown exists only as txtTimer.text, so the switch below must write the starting
        // number before the first tick two seconds from now.
        InvokeRepeating ("timer", 2f, 1f);

        //--find player vehicles
        PlayerExcavator = GameObject.Find ("PlayerExcavator");

        PlayerTruck = GameObject.Find("PlayerTruck");

        PlayerRolar = GameObject.Find("PlayerRolar");

        PlayerMover = GameObject.Find("PlayerMover");

        PlayerPainter = GameObject.Find("PlayerPainter");

        PlayerMixer = GameObject.Find("PlayerMixer");



        //--other stuff
        animationCanvas = GameObject.Find ("CarTiltControlWithButtons").GetComponent<Animator>();


        // Each level sets its starting seconds and vehicle layout; any level number without a case
        // gets 400 seconds and no vehicle setup.
        switch (Preferences.Instance.Level)
        {
            case 1:
                if (level2check == false)
                {
                    txtTimer.text = "150";
                    // First phase of level 1: Ptruck's TruckControl is off and its body kinematic,
                    // so it stays parked while the excavator is driven.
                    Ptruck.GetComponent<TruckControl>().enabled = false;
                    Ptruck.rigidbody.isKinematic = true;
                    ActivateExcavator();
                }
                else if (level2check == true)
                {
                    txtTimer.text = "150";
                    ActivateTruck();
                    mud1.SetActive(true);
                    mud2.SetActive(true);
                    mud3.SetActive(true);
                }
                    break;

            case 2:
                txtTimer.text = "170";
                ActivateTruck();
                Ptruck.SetActive(true);
                Prolar.SetActive(false);
                ppainter.SetActive(false);
                pmover.SetActive(false);
                pmixer.SetActive(false);
                mud1.SetActive(true);
                mud2.SetActive(true);
                mud3.SetActive(true);
                break;

            case 3:
                txtTimer.text = "250";
                ActivateTruck();
                Ptruck.SetActive(false);
                Prolar.SetActive(false);
                ppainter.SetActive(false);
                pmover.SetActive(true);
                // The mixer stays in the scene but is frozen, and the camera target set here
                // replaces the truck target that ActivateTruck just set.
                pmixer.GetComponent<TruckControl>().enabled = false;
                pmixer.rigidbody.isKinematic = true;
                GameObject.Find("Car Camera Rig").GetComponent<AutoCam>().SetTarget(PlayerMover.transform.FindChild("CamTarget"));
                break;

            case 4:
                txtTimer.text = "150";
                ActivateTruck();
                Ptruck.SetActive(false);
                ppainter.SetActive(false);
                Prolar.SetActive(false);
                pmover.SetActive(false);
                GameObject.Find("Car Camera Rig").GetComponent<AutoCam>().SetTarget(PlayerMixer.transform.FindChild("CamTarget"));
                break;

            case 5:
                txtTimer.text = "150";
                ActivateTruck();
                Ptruck.SetActive(false);
                ppainter.SetActive(false);
                Prolar.SetActive(true);
                pmover.SetActive(false);
                pmixer.SetActive(false);
                GameObject.Find("Car Camera Rig").GetComponent<AutoCam>().SetTarget(PlayerRolar.transform.FindChild("CamTarget"));
                break;
            default:
                txtTimer.text = "400";
                break;
        }

	}

	void timer()
    {
        // Example: "150" becomes 149; when the text reads "0" the next tick gives -1, which
        // cancels the repeat and calls GameOver, so the display stops at 0.
        int timer = int.Parse(txtTimer.text);
        timer--;
        if (timer < 0)
        {
            CancelInvoke("timer");
            GameOver();
        }
        else
        {
            txtTimer.text = timer.ToString();
        }
    }

	void Update()
	{
		//--Check for pause input
        if(Input.GetKeyDown(KeyCode.Escape))
        {
        }

        Debug.Log("Sand picking count: "+ SandPicker.pickingCount);

        // Evaluated every frame, so within 10 units the storyTeller is shown again even after
        // Start or ActivateTruck hid it.
        float distance = Vector3.Distance(excavator.position, truck.position);
        
        if (distance < 10)
        {
            storyTeller.SetActive(true);

        }
        else
        {
            storyTeller.SetActive(false);

        }

	}
		
    void GameOver()
    {
        //--animate the game-over element
        animationCanvas.Play("dialGameOver 0");    
        // Time freezes only after the two-second wait, leaving the dialog animation time to play.
        StartCoroutine("setTimeScale", 2.0f);
    }

    public void ActivateExcavator()
    {
        //--enable the excavator control
        PlayerExcavator.GetComponent<CarUserControl>().enabled = true;
        ControlsExcavator.SetActive(true);
        GameObject.Find("Car Camera Rig").GetComponent<AutoCam>().SetTarget(PlayerExcavator.transform.FindChild("CamTarget"));
        ResetControls();
        // The control swap runs half a second later, after the camera has been retargeted and the
        // scrollbars reset.
        Invoke("LateActivatorExcavator", 0.5f);
    }

    public void ActivateTruck()
    {
        // The array is indexed by level minus one, so level 1 uses index 0 and it needs at least
        // as many entries as the highest level.
        endArrow[Preferences.Instance.Level - 1].SetActive (true);
        storyTeller.SetActive(false);

		GameObject.Find("Car Camera Rig").GetComponent<AutoCam>().SetTarget(PlayerTruck.transform.FindChild("CamTarget"));

        ResetControls();
        Invoke("LateActivatorTruck", 0.5f);
    }

    void ResetControls()
    {
        // Every Scrollbar in the scene is set back to its midpoint of 0.5, not only the brake
        // pedal.
        Scrollbar[] brakePedal = FindObjectsOfType(typeof(Scrollbar)) as Scrollbar[];

        foreach (Scrollbar scroll in brakePedal)
        {
            scroll.value = 0.5f;
        }

    }
    void LateActivatorExcavator()
    {
        PlayerTruck.GetComponent<CarUserControl>().enabled = false;
        // The high drag slows the parked truck, and LateActivatorTruck lowers it to 0.7 when the
        // truck is driven again.
        PlayerTruck.rigidbody.drag = 5f;
        ControlsTruck.SetActive(false);

        PlayerExcavator.GetComponent<CarUserControl>().enabled = true;
        ControlsExcavator.SetActive(true);
        
    }

    void LateActivatorTruck()
    {
        ControlsExcavator.SetActive(false);
        PlayerExcavator.GetComponent<CarUserControl>().enabled = false;
        ControlsTruck.SetActive(true);
        PlayerTruck.GetComponent<CarUserControl>().enabled = true;
        PlayerTruck.rigidbody.drag = 0.7f;
    }

    /// <summary>
    /// Pauses the game. Called by the pause button.
    /// </summary>
    public void Paused()
    {
        animationCanvas.Play("dialPause");
        StartCoroutine("setTimeScale", 2.0f);
        
    }

    /// <summary>
    /// Continue. Called from the resume button.
    /// </summary>
    public void Continue()
    {
        // This stops any pending setTimeScale, so resuming within two seconds of pausing means
        // time is never frozen; it also stops every other coroutine on this component.
        StopAllCoroutines();
        Time.timeScale = 1.0f;
        AudioListener.pause = false;
        animationCanvas.Play("dialPauseOut");
    }

    // sets the time to 0 after x seconds
    IEnumerator setTimeScale(float t)
    {

        yield return new WaitForSeconds(t);
        Time.timeScale = 0.0f;
        // The sequence is shown only when the saved flag read through PlayerPrefsX is false.
        if(!PlayerPrefsX.GetBool("cts_unlock_remove_ads"))
        GSSdk.Instance.ShowSequence(2);
        AudioListener.pause = true;
        
    }

    void UnloadTruckHere()
    {
    }




    void LevelComplete()
    {
        // On level 5 the Next button is hidden, matching btnNextLevel, which only advances below
        // level 5.
        if (Preferences.Instance.Level == 5)
        {
            btnNext.SetActive(false);
        }
            successfulyPlaced++;
        Debug.Log("receiving lvl complete");

        Debug.Log("Level Finished");
        animationCanvas.Play("levelCompleteAnim");
        StartCoroutine("setTimeScale", 2.0f);
        CancelInvoke("timer");

        GameObject.Find("btnPaused").SetActive(false);


        // The unlock count rises only when the highest unlocked level is finished: Level 3 with
        // LevelUnlock 3 gives 4, while replaying level 2 with LevelUnlock 4 changes nothing.
        if (Preferences.Instance.Level == Preferences.Instance.LevelUnlock && Preferences.Instance.Level < 6)
        {
            Preferences.Instance.LevelUnlock++;
        }

    }   

    public void btnMenu()
    {
        Application.LoadLevel(0);
    }

    public void btnRetry()
    {
        // Reloading scene index 1 runs Start again, which reads Preferences and level2check
        // afresh.
        Application.LoadLevel(1);
    }

    public void btnNextLevel()
    {
        if (Preferences.Instance.Level < 5)
        {

            // The first phase of level 1 reloads without raising the level and sets level2check in
            // the same call, so the reloaded scene opens in the truck phase and the next call
            // advances to level 2.
            if (Preferences.Instance.Level == 1 && level2check == false)
            {
                Application.LoadLevel(1);
                level2check = true;
            }
            else
            {
                print("uper");
                Preferences.Instance.Level += 1;
            
            Application.LoadLevel(1);
            }
        }
        

    }


    public void Truck()
    {
        // These parameterless public wrappers expose the activators without adding any logic of
        // their own.
        ActivateTruck();
    }

    public void Excavator()
    {
        ActivateExcavator();
    }

}
