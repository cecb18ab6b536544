/*
 * Sets mLabels active when isDown is true and inactive otherwise.
 */
using UnityEngine;

public class CaveModeLabelToggle : MonoBehaviour {
	public GameObject mLabels;
	
	void OnActivate(bool isDown) {
		mLabels.SetActive(isDown);
	}
}
