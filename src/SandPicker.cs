/*
 * Declares a script type holding one static integer counter, pickingCount.
 */
using UnityEngine;
public class SandPicker : MonoBehaviour {
	public static int pickingCount;
}
