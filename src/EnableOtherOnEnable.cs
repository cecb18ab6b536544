/*
 * Mirrors this object's activation onto targetToEnable, and its deactivation too unless
 * alsoDisableTargetOnDisable is false; a missing target only logs a warning.
 */
using UnityEngine;

public class EnableOtherOnEnable : MonoBehaviour {
	public GameObject targetToEnable;
	public bool alsoDisableTargetOnDisable = true;
	
	// Use this for initialization
	void OnEnable () {
		if (targetToEnable == null) {
			Debug.LogWarning("Target is null for: " + gameObject.name);
			return;
		}
		
		targetToEnable.SetActive(true);
	}
	
	void OnDisable() {
		if (targetToEnable == null) {
			Debug.LogWarning("Target is null for: " + gameObject.name);
			return;
		}
	
		if (alsoDisableTargetOnDisable) {
			targetToEnable.SetActive(false);
		}
	}
}
