/*
 * Shows the explore overlays while MainController.knownTrackers has entries and hides them when it
 * is empty, polling each frame but animating only when that state flips. Hiding scales the
 * brackets to one, drops the hint bar to local y -600, slides the left buttons a full UI width
 * left and tweens the chart alpha from 0 to 0.5. Showing reverses this, leaving the left buttons
 * where they are in the tracking demo. Awake snaps to the hidden state without animation.
 */
using UnityEngine;

public class ExploreModeUI : MonoBehaviour {
	public GameObject Brackets;
	public GameObject LeftButtons;
	public GameObject FadeChart;
	public GameObject HintBar;
	
	public bool isActive = false;
	
	public Renderer[] rends;
	
	void Awake() {
		// Passing true includes inactive children, so fades also reach hidden renderers.
		rends = FadeChart.GetComponentsInChildren<Renderer>(true);
		HideAllObjectsInstant();
	}

	// Update is called once per frame
	void Update () {
		if (isActive) {
			//make sure that we are keeping track of something
			if (MainController.knownTrackers.Count == 0) {
				isActive = false;
				HideAllObjects();
			}
		} else {
			if (MainController.knownTrackers.Count > 0) {
				isActive = true;
				ShowAllObjects();
			}
		}
	}
	
	void FadeChartAlpha(float val) {
		foreach (Renderer r in rends) {
			Color c = r.material.color;
			c.a = val;
			r.material.color = c;
		}
	}
	
	void HideAllObjects() {
		// Screen width in UIRoot units: a 1024x768 screen with activeHeight 768 gives 1024.
		float UIWidth = Screen.width * ((UIRoot)FindObjectOfType(typeof(UIRoot))).activeHeight / Screen.height;
		
		iTween.ScaleTo(Brackets, iTween.Hash("scale", Vector3.one, "easetype", "easeoutbounce"));
		iTween.MoveTo(HintBar, iTween.Hash("y", -600, "islocal", true, "time", 0.5f));
		iTween.MoveTo(LeftButtons, iTween.Hash("x", -UIWidth, "islocal", true, "time", 0.5f));
		// iTween calls FadeChartAlpha by name with each interpolated value.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 0.5f, "onupdate", "FadeChartAlpha", "time", 0.5f));
	}
	
	void HideAllObjectsInstant() {
		float UIWidth = Screen.width * ((UIRoot)FindObjectOfType(typeof(UIRoot))).activeHeight / Screen.height;
		
		Brackets.transform.localScale = Vector3.one;
		HintBar.transform.localPosition = HintBar.transform.localPosition.WithY(-600);
		LeftButtons.transform.localPosition = LeftButtons.transform.localPosition.WithX(-UIWidth);
		FadeChartAlpha(0.5f);
	}
	
	void ShowAllObjects() {
		float UIWidth = Screen.width * ((UIRoot)FindObjectOfType(typeof(UIRoot))).activeHeight / Screen.height;
		
		iTween.ScaleTo(Brackets, iTween.Hash("scale", Vector3.zero, "easetype", "easeinquart", "time", 0.5f));
		iTween.MoveTo(HintBar, iTween.Hash("y", -400, "islocal", true, "time", 0.5f));
		
		if (!MainController.isTrackingDemo) {
			iTween.MoveTo(LeftButtons, iTween.Hash("x", -UIWidth * 0.5f, "islocal", true, "time", 0.5f));
		}
		
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0.5f, "to", 0f, "onupdate", "FadeChartAlpha", "time", 0.5f));
	}
}
