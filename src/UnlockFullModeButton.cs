using UnityEngine;

public class UnlockFullModeButton : MonoBehaviour {
	
	private UISprite mSprite;
	private UILabel mLabel;
	private Collider mCollider;
	
	private bool isEnabled = true;//whether we should be enabled. Knowntrackers can change this.

	// Use this for initialization
	void Awake () {
		mCollider = collider;
		mSprite = GetComponentInChildren<UISprite>();
		mLabel = GetComponentInChildren<UILabel>();
	}
	
	private void OnEnable()
	{
		// Runs the checks straight away, so the button does not show in the wrong state for a
		// frame after enabling.
		Update();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Once full mode is unlocked the button deactivates itself; the later checks still run
		// this frame.
		if (IAPHandler.isFullModeUnlocked)
			gameObject.SetActive(false);
		
		if (isEnabled) {
			//stuff is enabled, but shouldnt;
			if (MainController.knownTrackers.Count == 0) {
				DisableMe ();
			}
		} else {
			//stuff is disabled, but shouldnt;
			if (MainController.knownTrackers.Count != 0 && MainController.isTrackingDemo) {
				EnableMe();
			}
		}
	}
	
	private void DisableMe()
	{
		isEnabled = false;

		mCollider.enabled = false;
		mSprite.enabled = false;
		mLabel.enabled = false;
	}
	
	private void EnableMe()
	{
		isEnabled = true;
		
		mCollider.enabled = true;
		mSprite.enabled = true;
		mLabel.enabled = true;
	}
}
