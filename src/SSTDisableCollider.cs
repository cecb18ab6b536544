using UnityEngine;

public class SSTDisableCollider : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// The collider is active only in tracker mode.
		if (collider.enabled) {
			if (MainController.instance.MapMode != MainController.MapModeVersions.Explore) {
				collider.enabled = false;
			}
		} else if (MainController.instance.MapMode == MainController.MapModeVersions.Explore) {
			collider.enabled = true;
		}
	}
}
