using UnityEngine;
public class TruckControl : MonoBehaviour {
	// Driving into one of the end arrows finishes the level.
	void OnTriggerEnter (Collider other) {
		GameObject gm = GameObject.Find ("GameManager");
		if (System.Array.IndexOf (gm.GetComponent<GameManager> ().endArrow, other.gameObject) >= 0)
			gm.SendMessage ("LevelComplete");
	}
}
