/*
 * Toggles launchButton's active state on each OnClick and, every frame, sets the label to HIDE
 * while it is active and SHOW otherwise.
 */
using UnityEngine;

public class LaunchButtonToggle : MonoBehaviour {

    public UILabel showHideLabel;
    public GameObject launchButton;

	void Start () {
	
	}
	
	void Update () {
        showHideLabel.text = launchButton.activeSelf ? "HIDE" : "SHOW";
	}


    void OnClick()
    {
        launchButton.SetActive(!launchButton.activeSelf);
    }
}
