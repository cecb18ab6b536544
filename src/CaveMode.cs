/*
 * Drives the switch between the main menu and a gyro-steered cave view inside a sphere, and the
 * zoom-and-fade moves between that view and a selected node's viewer. EnterCaveMode and
 * ExitCaveMode swap UI, lights and camera state and attach or detach the FingerGestures handlers,
 * and the static SelectNode reaches the component through the instance set in Awake. Opening a
 * node detaches gestures, fades to the viewer and points the viewer's return button here, and
 * CloseViewer fades back and reattaches them. Taps raycast through the UI camera before the cave
 * camera, and a dragged label toggle snaps on or off at release.
 */
using UnityEngine;
using System.Collections;

/*	CaveMode
	This class will be in charge of keeping the gyro and switching to cave mode from the
	current frame tracking of the UI
	
	@revised 9/10/2013
*/
public class CaveMode : MonoBehaviour {
	public 	GameObject CaveCamera;
	public 	Camera mCamera;
	public 	Camera UICam;
	MonoBehaviour mGyro;
	
	public GameObject Viewer;
	public UIButtonMessage ViewerReturnButton;
	public GameObject ViewerControlBlock;
	public UISprite fadeSprite;
	public GameObject CaveModeUI;
	public GameObject MainMenuUI;
	
	public Light[] MainLights;
	public GameObject mLights;
	
	public GameObject TapMeTutorial;
	
	/// <summary>
	/// Set in Awake; SelectNode and every gesture subscription go through it, so they reach
	/// whichever CaveMode woke last.
	/// </summary>
	public static CaveMode instance;
	
	public Renderer theSphere;
	
	public GameObject ancientWonders;
	public GameObject modernWonders;
	public GameObject naturalWonders;
	
	public UISprite[] iconsArray;
	
	public GameObject[] labelHolder;
	public GameObject labelToggleBG;
	public UILabel labelToggleOnText;
	public UILabel labelToggleOffText;
	
	public UISlider transparencySlider;
	
	bool isClosing;
	
	/// <summary>
	/// True from a drag that began on either toggle text until that drag ends; OnDrag and OnDragEnd
	/// do nothing while it is false.
	/// </summary>
	bool draggingLabelToggle;
	
	/// <summary>
	/// Field-of-view bounds for the zooms: FadeToNode narrows from maxFocus toward minFocus, and
	/// FadeOutNode widens from minFocus back to maxFocus.
	/// </summary>
	public float minFocus = 4;
	public float maxFocus = 20;
	
	/// <summary>
	/// Gestures are detached first so taps and drags cannot act on the cave view during the fade;
	/// FadeOutNode attaches them again once the viewer closes.
	/// </summary>
	public static void SelectNode(Node n) {
		FingerGestures.OnTap -= instance.HandleFingerGesturesOnTap;
		FingerGestures.OnDragBegin -= instance.OnDragBegin;
		FingerGestures.OnDragMove -= instance.OnDrag;
		FingerGestures.OnDragEnd -= instance.OnDragEnd;
		
		instance.StartCoroutine(instance.FadeToNode(n));
	}

	/// <summary>
	/// Keeps the sphere material's RGB and replaces only its alpha.
	/// </summary>
	void TransSliderChange(float val) {
		Color activeColor = theSphere.material.color;
		activeColor.a = val;
		theSphere.material.color = activeColor;
	}
	
	void Awake() {
		mCamera = CaveCamera.GetComponentInChildren<Camera>();
		mGyro = CaveCamera.GetComponent<GyroController>();
		
		instance = this;
	}
	
	/// <summary>
	/// Its timed loops use Time.realtimeSinceStartup, so each phase lasts one real second whatever
	/// the time scale.
	/// </summary>
	IEnumerator FadeToNode(Node n) {
		float startTime = Time.realtimeSinceStartup;
		while (startTime + 1 > Time.realtimeSinceStartup) {
			float val = Time.realtimeSinceStartup - startTime;
			// With the defaults 20 and 4, val 0.5 gives 20 - 0.5 * 16 = 12, so the view zooms in
			// as the screen is covered.
			mCamera.fieldOfView = maxFocus - (val * (maxFocus - minFocus));
			// Each frame turns a quarter of the remaining angle toward the node, so the turn eases
			// out and its speed depends on frame rate.
			CaveCamera.transform.rotation = Quaternion.Slerp(CaveCamera.transform.rotation, Quaternion.LookRotation(n.transform.position - CaveCamera.transform.position), 0.25f);
			fadeSprite.color = fadeSprite.color.WithAlpha(val);
			yield return null;
		}
		fadeSprite.color = fadeSprite.color.WithAlpha(1);
		// Reset to the wide view while the screen is covered, so the jump is not seen.
		mCamera.fieldOfView = maxFocus;
		
		yield return new WaitForSeconds(0.5f);
		
		foreach (Light l in MainLights) l.enabled = true;
		mLights.SetActive(false);
		
		// The node is handed to CaveMainController only after the screen is opaque and the cave
		// lights are swapped for the main lights.
		CaveMainController.SelectNode(n);
		
		// The return button now sends its message to this object rather than to
		// CaveMainController; FadeOutNode points it back.
		instance.ViewerReturnButton.target = instance.gameObject;
		instance.CaveModeUI.SetActive(false);
		
		if (TapMeTutorial.activeSelf) {
			TapMeTutorial.SetActive(false);
		}
		
		// Second phase: val falls from 1 to 0, fading the cover out over the viewer.
		startTime = Time.realtimeSinceStartup;
		while (startTime + 1 > Time.realtimeSinceStartup) {
			float val = 1 - (Time.realtimeSinceStartup - startTime);
			fadeSprite.color = fadeSprite.color.WithAlpha(val);
			yield return null;
		}
		fadeSprite.color = fadeSprite.color.WithAlpha(0);
	}
	
	/// <summary>
	/// Reverses FadeToNode: covers the screen, closes the viewer through CaveMainController, swaps
	/// the lights back and fades in while zooming out; ViewerControlBlock is active only during the
	/// first fade.
	/// </summary>
	IEnumerator FadeOutNode() {
		ViewerControlBlock.SetActive(true);
		float startTime = Time.realtimeSinceStartup;
		while (startTime + 1 > Time.realtimeSinceStartup) {
			float val = (Time.realtimeSinceStartup - startTime);
			fadeSprite.color = fadeSprite.color.WithAlpha(val);
			yield return null;
		}
		fadeSprite.color = fadeSprite.color.WithAlpha(1);
		// The zoom-out starts from the narrow view while the screen is covered.
		mCamera.fieldOfView = minFocus;
		
		Viewer.SetActive(false);
		CaveMainController.instance.gameObject.SendMessage("CaveCloseViewer");
		ViewerReturnButton.target = CaveMainController.instance.gameObject;
		ViewerControlBlock.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);
		
		foreach (Light l in MainLights) l.enabled = false;
		mLights.SetActive(true);
		
		startTime = Time.realtimeSinceStartup;
		while (startTime + 1 > Time.realtimeSinceStartup) {
			float val = 1 - (Time.realtimeSinceStartup - startTime);
			fadeSprite.color = fadeSprite.color.WithAlpha(val);
			// val falls from 1 to 0, so the field of view rises from minFocus to maxFocus: 4 at
			// the start, 12 halfway and 20 at the end with the defaults.
			mCamera.fieldOfView = maxFocus - ((maxFocus - minFocus) * val);
			yield return null;
		}
		mCamera.fieldOfView = maxFocus;
		fadeSprite.color = fadeSprite.color.WithAlpha(0);
		
		CaveModeUI.SetActive(true);
		
		// Gestures return only after the fade ends, matching their removal in SelectNode.
		FingerGestures.OnTap += instance.HandleFingerGesturesOnTap;
		FingerGestures.OnDragBegin += instance.OnDragBegin;
		FingerGestures.OnDragMove += instance.OnDrag;
		FingerGestures.OnDragEnd += instance.OnDragEnd;
	}
	
	void ToggleFullScreen() {
		CaveMainController.instance.gameObject.SendMessage("ToggleFullScreen");
	}
	
	void CloseViewer() {
		// Stops a FadeToNode still running so the two fades do not both drive the fade sprite and
		// camera.
		StopAllCoroutines();
		StartCoroutine(FadeOutNode());
	}
	
	/// <summary>
	/// Starts from a fixed state: camera at its parent's origin facing forward, ancient wonders
	/// shown, sphere alpha taken from the slider, and the gyro told to re-zero its heading.
	/// </summary>
	void EnterCaveMode() {
		CaveCamera.transform.localPosition = Vector3.zero;
		CaveCamera.transform.localRotation = Quaternion.identity;
		
		mCamera.isOrthoGraphic = false;
		mCamera.fieldOfView = maxFocus;
		
		CaveMainController.instance.inCaveMode = true;
		
		SetAncient();  
		
		theSphere.material.color = Color.white.WithAlpha(transparencySlider.sliderValue);
		
		mCamera.enabled = true;
		// GyroController's ResetOrientation is private, so it is reached by message.
		mGyro.SendMessage("ResetOrientation");
		CaveModeUI.SetActive(true);
		MainMenuUI.SetActive(false);
		
		// Paired with the removals in ExitCaveMode, SelectNode and DestroyReferences.
		FingerGestures.OnTap += HandleFingerGesturesOnTap;
		FingerGestures.OnDragBegin += instance.OnDragBegin;
		FingerGestures.OnDragMove += instance.OnDrag;
		FingerGestures.OnDragEnd += instance.OnDragEnd;
		
		foreach (Light l in MainLights) {
			l.enabled = false;
		}
		mLights.SetActive(true);
	}
	
	/// <summary>
	/// Rays come from Input.mousePosition. A hit under the UI camera consumes the tap; only
	/// otherwise is OnClick sent to what the cave camera hits, and DontRequireReceiver lets objects
	/// without OnClick be hit silently.
	/// </summary>
	void HandleFingerGesturesOnTap(Vector2 fingerPos) {
		RaycastHit hit;
		if (Physics.Raycast(UICam.ScreenPointToRay(Input.mousePosition), out hit))
		{
			if (hit.collider != null) {
				return;
			}
		}
		
		if (Physics.Raycast(mCamera.ScreenPointToRay(Input.mousePosition), out hit))
		{
			hit.collider.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void SetAncient() {
		modernWonders.SetActive(false);
		ancientWonders.SetActive(true);
		naturalWonders.SetActive(false);
		
		ColorIcons(0);
	}
	
	void SetModern() {
		modernWonders.SetActive(true);
		ancientWonders.SetActive(false);
		naturalWonders.SetActive(false);
		
		ColorIcons(1);
	}
	
	void SetNatural() {
		modernWonders.SetActive(false);
		ancientWonders.SetActive(false);
		naturalWonders.SetActive(true);
		
		ColorIcons(2);
	}
	
	/// <summary>
	/// Colors the icon at index _icon cyan and the rest white; SetAncient, SetModern and SetNatural
	/// pass 0, 1 and 2, and any other value leaves every icon white.
	/// </summary>
	void ColorIcons(int _icon) {
		for (int i = 0; i < iconsArray.Length; i++) {
			if (i == _icon) {
				iconsArray[i].color = Color.cyan;
			} else {
				iconsArray[i].color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// Undoes EnterCaveMode: cave camera and UI off, main menu on, gestures detached and main
	/// lights restored.
	/// </summary>
	void ExitCaveMode() {
		CaveCamera.transform.localPosition = Vector3.zero;
		CaveCamera.transform.localRotation = Quaternion.identity;
		
		mCamera.isOrthoGraphic = false;
		mCamera.fieldOfView = 90;
		mCamera.orthographicSize = 2.5f;
		
		CaveMainController.instance.inCaveMode = false;
		
		mCamera.enabled = false;
		
		CaveModeUI.SetActive(false);
		MainMenuUI.SetActive(true);
		
		FingerGestures.OnTap -= HandleFingerGesturesOnTap;
		FingerGestures.OnDragBegin -= instance.OnDragBegin;
		FingerGestures.OnDragMove -= instance.OnDrag;
		FingerGestures.OnDragEnd -= instance.OnDragEnd;
		
		foreach (Light l in MainLights) {
			l.enabled = true;
		}
		mLights.SetActive(false);
	}
	
	/// <summary>
	/// Detaches the four gesture handlers without touching UI or camera state.
	/// </summary>
	public void DestroyReferences() {
		FingerGestures.OnTap -= HandleFingerGesturesOnTap;
		FingerGestures.OnDragBegin -= instance.OnDragBegin;
		FingerGestures.OnDragMove -= instance.OnDrag;
		FingerGestures.OnDragEnd -= instance.OnDragEnd;
	}
	
	void TurnOffLabels() {
		labelToggleOffText.color = Color.white;
		labelToggleOnText.color = Color.black;
		
		// Stopping the running tween first keeps an earlier slide from overriding this one.
		iTween.Stop(labelToggleBG);
		iTween.MoveTo(labelToggleBG, iTween.Hash("x", 93, "isLocal", true, "time", 0.5f));
		
		ToggleLabels(false);
	}
	
	void OnDragBegin(Vector2 _fingerPos, Vector2 _startPos) {
		RaycastHit hit;
		
		// Only a drag that starts on one of the two toggle texts starts moving the toggle.
		if (Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(new Vector3(_fingerPos.x, _fingerPos.y, -10000)), out hit))
		{
			if (hit.collider.gameObject == labelToggleOffText.gameObject || hit.collider.gameObject == labelToggleOnText.gameObject) {
				draggingLabelToggle = true;
			}
		}
	}
	
	void OnDrag(Vector2 _fingerPos, Vector2 _delta) {
		if (draggingLabelToggle) {
			
			Vector3 pos = labelToggleBG.transform.localPosition;
			
			// p is the finger's world x as a fraction of the way from the on text (0) to the off
			// text (1).
			float p = (UICam.ScreenToWorldPoint(new Vector3(_fingerPos.x, _fingerPos.y, 0)).x - labelToggleOnText.gameObject.transform.position.x) / (labelToggleOffText.gameObject.transform.position.x - labelToggleOnText.gameObject.transform.position.x);
			// Mathf.Lerp clamps p to 0..1, so the background stays between local x -4 and 88; p
			// 0.5 puts it at 42.
			pos.x = Mathf.Lerp(-4, 88, p);
			
			labelToggleBG.transform.localPosition = pos;
			
			draggingLabelToggle = true;
		}
	}
	
	void OnDragEnd(Vector2 _fingerPos) {
		if (draggingLabelToggle) {
			// Whichever text is nearer the release point wins; an exact tie turns labels off.
			float d1 = Vector3.Distance(UICam.ScreenToWorldPoint(new Vector3(_fingerPos.x, _fingerPos.y, 0)), labelToggleOnText.gameObject.transform.position);
			float d2 = Vector3.Distance(UICam.ScreenToWorldPoint(new Vector3(_fingerPos.x, _fingerPos.y, 0)), labelToggleOffText.gameObject.transform.position);
			
			if (d1 < d2) {
				TurnOnLabels();
			} else {
				TurnOffLabels();
			}
			
			draggingLabelToggle = false;
		}
	}
	
	void TurnOnLabels() {
		labelToggleOffText.color = Color.black;
		labelToggleOnText.color = Color.white;
		
		iTween.Stop(labelToggleBG);
		iTween.MoveTo(labelToggleBG, iTween.Hash("x", -5, "isLocal", true, "time", 0.5f));
		
		ToggleLabels(true);
	}
	
	void ToggleLabels(bool _toggle) {
		foreach (GameObject label in labelHolder) {
			label.SetActive(_toggle);
		}
	}
	
	/// <summary>
	/// Unlike TransSliderChange, this resets the RGB to white as well as setting alpha.
	/// </summary>
	void ChangeTransparencyBG(float _percentage) {
		
		theSphere.material.color = Color.white.WithAlpha(_percentage);
	}
}
