/*
 * Shows one selected node in a viewer. The static SelectNode call loads the node's model prefab or
 * video under ViewedObjectModelPivot, sets the icons, labels and audio, and opens TheViewer. While
 * a model is shown, FingerGestures drag and pinch handlers spin, move and scale the pivot.
 * Fullscreen and camera mode reposition the pivot through PositionByScreen and swap
 * viewerButtonSets. The shared flags isFullscreen, isNodeVideo, cameraModeActive and
 * modelIsRotating decide how later calls behave, and closing the viewer or leaving the scene must
 * remove the gesture handlers added on open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Vuforia;

public class CaveMainController : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake. SelectNode goes through it, so only the most recently awakened controller
	/// receives selections.
	/// </summary>
	public static CaveMainController instance;
	public GameObject MainMenuUI;
	
	public NodeData activeNodeData;
	
	AudioClip audioClipFF;
	public AudioSource nameAudioSource;
	
	public GameObject[] viewerButtonSets;
	public GameObject[] viewerTitleBGSets;
	public Renderer viewerSphereBG;
	
	/// <summary>
	/// Holds Time.time from the moment the viewer opened. TapViewerPreview ignores taps less than 1
	/// second after it.
	/// </summary>
	private float tapTimerHack;
	
	public GameObject dragPinchNotification;
	
	
	public bool inCaveMode;
	public AudioSource BackgroundAudio;
	public GameObject TheViewer;
	
	public UILabel ViewedObjectName;
	public UILabel ViewedObjectFunFact;
	public UILabel VeiwedObjectSourcesText;
	public Transform ViewedObjectModelPivot;
	
	public GameObject[] ViewedObjectIcons;
	
	public GameObject ViewerFullScreenButton;
	
	public GameObject ViewerFunFactAudio;
	public GameObject ViewerRightWingBackground;
	
	public UIDraggablePanel ViewerTextPanel;
	
	public GameObject VideoObjectTemplate;

	/// <summary>
	/// PositionByScreen.positionByX as read in Start. ToggleFullScreenOff restores it after
	/// fullscreen had set it to 0.
	/// </summary>
	float originalViewerObjectPosition;
	
	Vector3 mPointerPosition;

	bool showTip = true;
	
	public UISprite[] iconsArray;

	bool hideHowItWorksTutorial = false;
	bool hasUsedTutorial = false;
	
	/// <summary>
	/// Stores 1 or 0 under hideHowItWorksTutorial. Awake reads it back, and a missing key reads as
	/// 0, so the tutorial is shown by default.
	/// </summary>
	void HowItWorksCheckbox(bool isChecked){
		hideHowItWorksTutorial = isChecked;
		PlayerPrefs.SetInt("hideHowItWorksTutorial", isChecked ? 1 : 0);
		PlayerPrefs.Save();
	}
	// Use this for initialization
	
	void Awake(){
		instance = this;
		hideHowItWorksTutorial = PlayerPrefs.GetInt("hideHowItWorksTutorial") == 1;
	}
	
	void Start () 
	{
		// A missing key or a 0 shows the tip. DontShowTipAgain writes 1 to turn it off.
		if(PlayerPrefs.GetInt("showTip", 0) == 0){
			showTip = true;
		}
		else{
			showTip = false;
		}
		Invoke("CameraFocus",5);
		// Subscribed once for the controller's life. Only BackToMainMenu removes it.
		FingerGestures.OnFingerDown += SendClick;
		originalViewerObjectPosition = ViewedObjectModelPivot.GetComponent<PositionByScreen>().positionByX;
	}
	
	public static void SelectNode(Node node)
	{
		instance.SetNode(node);
	}
	
	/// <summary>
	/// A press that hits anything through the UI camera is left to the UI. Otherwise the first
	/// collider under the finger in the main camera view gets an OnClick message, if it has a
	/// receiver.
	/// </summary>
	void SendClick(int index, Vector2 fingerPos){
		if(UICamera.mainCamera != null){
			if(Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(fingerPos), Mathf.Infinity)){
				return;
			}
		}
		
		RaycastHit hit;
		if(Camera.main!=null){
			if(Physics.Raycast(Camera.main.ScreenPointToRay(fingerPos), out hit)){
				hit.collider.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void CameraFocus(){
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}
				
	void ReturnMainMenu()
	{
		MainMenuUI.SetActive(true);
	}
	/// <summary>
	/// Icons whose index equals either argument are highlighted. Sprites named with "Icon" turn
	/// white, or black when not selected. Any other sprite turns cyan and its parent moves to x
	/// 84.5, or white at x 244.2 when not selected. Passing -1 for both leaves every entry
	/// unselected.
	/// </summary>
	void ColorIcons (int _icon, int _icon2){
		for(var i = 0; i < iconsArray.Length; i++){
			if(i == _icon || i == _icon2){
				if(iconsArray[i].gameObject.name.Contains("Icon")){
					iconsArray[i].color = Color.white;
				}
				else{
					iconsArray[i].color = Color.cyan;
					iconsArray[i].transform.parent.localPosition = iconsArray[i].transform.parent.localPosition.WithX(84.5f);
				}
			}
			else{
				if(iconsArray[i].gameObject.name.Contains("Icon")){
					iconsArray[i].color = Color.black;	
				}
				else{
					iconsArray[i].color = Color.white;
					iconsArray[i].transform.parent.localPosition = iconsArray[i].transform.parent.localPosition.WithX(244.2f);
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles the fun-fact clip that SetData put on this object's AudioSource. It does nothing
	/// while no node is open.
	/// </summary>
	void ReadFunFact(){
		if(activeNodeData != null){
			if(audio.isPlaying){
				audio.Stop();
			}
			else{
				audio.Play();
			}
		}
	}
	
	public GameObject modelFingerAnimation;
	
	
	bool fingerAnimationShown = false;
	
	
	[HideInInspector]public bool isFullscreen = false;
	
	/// <summary>
	/// A drag that starts on a collider tagged Node turns on move mode. SpinViewerPreview honours
	/// move mode only while camera mode is active.
	/// </summary>
	void StartFingerDrag(Vector2 fingerPos, Vector2 _startPos){
		RaycastHit hit;
		if(Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(new Vector3(fingerPos.x,fingerPos.y,-10000)), out hit))
		{
			if(hit.collider.CompareTag("Node"))
			{
				isMovingViewerModel = true;
			}
		}
	}
	
	void EndFingerDrag(Vector2 fingerPos){
		isMovingViewerModel = false;
	}
	
	bool isMovingViewerModel;
	
	bool modelIsRotating;
	
	/// <summary>
	/// Drags on the right half of the screen are ignored unless the viewer is fullscreen. The first
	/// accepted drag stops the auto-rotation and hides the finger hint. fingerAnimationShown then
	/// keeps SetNode from showing the hint again.
	/// </summary>
	void SpinViewerPreview(Vector2 fingerPos, Vector2 delta){
		if(fingerPos.x > Screen.width*0.5f && !isFullscreen){
			return;
		}
		if(modelIsRotating){
			modelIsRotating = false;
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = false;
		}
		if(modelFingerAnimation.activeSelf){
			modelFingerAnimation.SetActive(false);
			fingerAnimationShown = true;
		}
		if(isMovingViewerModel && cameraModeActive){
			// Places the pivot at the finger's offset from the screen centre. For example, on a
			// 1024x768 screen a finger at (612,484) gives (100,100,2446).
			ViewedObjectModelPivot.localPosition = new Vector3((Screen.width/2-fingerPos.x)*-1, (Screen.height/2-fingerPos.y)*-1, 2446);
		}
		else{
			// The larger axis wins. A horizontal drag spins child 0 about its own up axis, and a
			// vertical drag tilts the whole pivot about world right, at delta * deltaTime * 0.25
			// degrees.
			if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y)){
				
				ViewedObjectModelPivot.GetChild(0).RotateAround(ViewedObjectModelPivot.GetChild(0).up, (-delta.x) * Time.deltaTime *0.25f);
			}
			else{
				
				ViewedObjectModelPivot.RotateAround(Vector3.right, (delta.y) * Time.deltaTime *0.25f);
			}
		}
	}
	
	void PinchViewerPreview(Vector2 fingerOne, Vector2 fingerTwo, float delta){
			
		if(fingerOne.x > Screen.width*0.5f && !isFullscreen){
			return;
		}
		if(modelIsRotating){
			modelIsRotating = false;
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = false;
		}
		if(modelFingerAnimation.activeSelf){
			modelFingerAnimation.SetActive(false);
			fingerAnimationShown = true;
		}
		// The scale grows by delta * 0.01 and is kept between 0.5 and 2. For example, a scale of 1
		// with a delta of 30 becomes 1.3, and a scale of 0.6 with a delta of -40 becomes 0.5.
		float zoomScale = ViewedObjectModelPivot.transform.localScale.x;
		zoomScale += delta*0.01f;
		if(zoomScale < 0.5f){
			zoomScale = 0.5f;
		}
		zoomScale = Mathf.Clamp(zoomScale, 0f, 2f);
		ViewedObjectModelPivot.transform.localScale = Vector3.one * zoomScale;
	}
	
	void TapViewerPreview(Vector2 fingerPos){
		if(Time.time - tapTimerHack < 1){
			return;
		}
	}
	
	void ToggleFullScreen(){
		if(isFullscreen){
			ToggleFullScreenOff();
		}
		else{
			ToggleFullScreenOn();
		}
	}
	
	/// <summary>
	/// Centres the pivot with positionByX 0, lowers child 0 by 30 and raises the pivot by 50. Video
	/// is stretched to full width, while a model's scale is reset to 1. Only button set 1 stays
	/// visible.
	/// </summary>
	void ToggleFullScreenOn(){
		isFullscreen = true;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().positionByX = 0;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().CheckPosition();
		ViewedObjectModelPivot.GetChild(0).localPosition = Vector3.zero.WithY(-30f);
		if(isNodeVideo){
			ViewedObjectModelPivot.GetChild(0).GetComponent<ResizeByScreen>().percentWidth = 1f;
		}
		else{
			ViewedObjectModelPivot.transform.localScale = Vector3.one;
		}
		ViewedObjectModelPivot.transform.localPosition = ViewedObjectModelPivot.transform.localPosition.WithY(50f);
		ViewerRightWingBackground.SetActive(false);
		viewerButtonSets[0].SetActive(false);
		viewerButtonSets[1].SetActive(true);
		viewerButtonSets[2].SetActive(false);
		if(modelFingerAnimation.activeSelf){
			modelFingerAnimation.GetComponent<PositionByScreen>().positionByX = 0;
			modelFingerAnimation.GetComponent<PositionByScreen>().CheckPosition();
		}
	}
	
	/// <summary>
	/// Mirror of ToggleFullScreenOn. It restores the Start position, sets video width to 0.48 and
	/// the offsets to 0, and shows button set 0.
	/// </summary>
	void ToggleFullScreenOff(){
		isFullscreen = false;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().positionByX = originalViewerObjectPosition;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().CheckPosition();
		ViewedObjectModelPivot.GetChild(0).localPosition = Vector3.zero;
		if(isNodeVideo){
			ViewedObjectModelPivot.GetChild(0).GetComponent<ResizeByScreen>().percentWidth = 0.48f;
		}
		else{
			ViewedObjectModelPivot.transform.localScale = Vector3.one;
		}
		ViewedObjectModelPivot.transform.localPosition = ViewedObjectModelPivot.transform.localPosition.WithY(0f);
		ViewerRightWingBackground.SetActive(true);
		viewerButtonSets[0].SetActive(true);
		viewerButtonSets[1].SetActive(false);
		viewerButtonSets[2].SetActive(false);
		if(modelFingerAnimation.activeSelf){
			modelFingerAnimation.GetComponent<PositionByScreen>().positionByX = originalViewerObjectPosition;
			modelFingerAnimation.GetComponent<PositionByScreen>().CheckPosition();
		}
	}
	
	[HideInInspector]public bool isNodeVideo = false;
	
	bool cameraModeActive;
	
	/// <summary>
	/// Makes the sphere background transparent and, in cave mode, disables the cave camera. It also
	/// stops PositionByScreen from setting X so a drag can place the pivot, and hides every child
	/// whose name contains "DISK" in any letter case.
	/// </summary>
	void EnterCameraMode(){
		viewerSphereBG.material.color = Color.white.WithAlpha(0);
		if(inCaveMode){
			CaveMode.instance.mCamera.enabled = false;
		}
		cameraModeActive = true;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().setX = false;
		Transform[] trans = ViewedObjectModelPivot.GetComponentsInChildren<Transform>();
		foreach(Transform t in trans){
			if(t.gameObject.name.ToUpper().Contains("DISK")){
				t.gameObject.renderer.enabled = false;
			}
		}
	}
	
	void ExitCameraMode(){
		viewerSphereBG.material.color = Color.white;
		if(inCaveMode){
			CaveMode.instance.mCamera.enabled = true;
		}
		cameraModeActive = false;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().setX = true;
		Transform[] trans = ViewedObjectModelPivot.GetComponentsInChildren<Transform>();
		foreach(Transform t in trans){
			if(t.gameObject.name.ToUpper().Contains("DISK")){
				t.gameObject.renderer.enabled = true;
			}
		}
		// Flips the fullscreen state, whichever state it is in.
		ToggleFullScreen();
	}
	
	/// <summary>
	/// Must run after SetNode has loaded audioClipFF, because it puts that clip on the AudioSource.
	/// </summary>
	void SetData(){
		ViewedObjectFunFact.text = activeNodeData.funFact;
		VeiwedObjectSourcesText.text = activeNodeData.sourcesText;
		audio.clip = audioClipFF;
		if(ViewerTextPanel != null){
			ViewerTextPanel.ResetPosition();
		}
	}
	
	/// <summary>
	/// Order matters here. Old content is cleared, new content is parented, the layer is set, audio
	/// is loaded, and only then is the viewer shown and fullscreen decided.
	/// </summary>
	void SetNode(Node node)
	{
		NodeData nodeData = node.mNodeData;
		// The counter is not raised in the tracking demo, but PlayerPrefs are saved either way.
		if(!MainController.isTrackingDemo){
			PlayerPrefs.SetInt("ObjectsViewed", PlayerPrefs.GetInt("ObjectsViewed") +1);
		}
		
		PlayerPrefs.Save();
		activeNodeData = nodeData;
		
		for(int i = 0; i < ViewedObjectIcons.Length; i++){
			ViewedObjectIcons[i].SetActive(false);	
		}
		for(int i = 0; i < viewerTitleBGSets.Length; i++){
			viewerTitleBGSets[i].SetActive(false);	
		}
		
		// Icon order is Ancient 0, Modern 1, Natural 2, any other symbol 3; both icon arrays need
		// at least four entries.
		int iconIndex = nodeData.mSymbol == NodeData.Symbol.Ancient? 0 : nodeData.mSymbol == NodeData.Symbol.Modern ? 1 : nodeData.mSymbol == NodeData.Symbol.Natural ? 2 : 3;
		ViewedObjectIcons[iconIndex].SetActive(true);
		viewerTitleBGSets[iconIndex].SetActive(true);
		GameObject loadedObject;
		
		// Each child is detached before Destroy. Destroy only takes effect at frame end, so
		// without the detach childCount would never drop and the loop would not end.
		while(ViewedObjectModelPivot.childCount!=0){
			loadedObject = ViewedObjectModelPivot.GetChild(0).gameObject;
			loadedObject.transform.parent = null;
			GameObject.Destroy(loadedObject);
		}
		ViewedObjectModelPivot.rotation = Quaternion.Euler(330f, 0f, 0f);
		
		isNodeVideo = nodeData.isVideo;
		
		if(isNodeVideo){
			loadedObject = Instantiate(VideoObjectTemplate) as GameObject;
			loadedObject.GetComponentInChildren<VideoHandler>().path = nodeData.mVideoPath;
			modelFingerAnimation.SetActive(false);
		}
		else
		{
			// The prefab is loaded from Resources by name and must carry ExtraMetaData, which is
			// read further down.
			loadedObject = Instantiate(Resources.Load(nodeData.mModelViewerPrefabName, typeof(GameObject))) as GameObject;
			if(!fingerAnimationShown){
				modelFingerAnimation.SetActive(true);
			}
		}
		
		loadedObject.transform.parent = ViewedObjectModelPivot;
		
		loadedObject.transform.localPosition = Vector3.zero;
		loadedObject.transform.localRotation = Quaternion.identity;
		
		// Handlers are added on each open of a model and removed in ToggleViewerPrefab,
		// CaveCloseViewer or BackToMainMenu; opening twice without closing subscribes them twice.
		if(!isNodeVideo){
			dragPinchNotification.SetActive(true);
			FingerGestures.OnDragMove += SpinViewerPreview;
			FingerGestures.OnDragBegin += StartFingerDrag;
			FingerGestures.OnDragEnd += EndFingerDrag;
			FingerGestures.OnPinchMove += PinchViewerPreview;
			
			loadedObject.transform.localPosition = Vector3.up * loadedObject.GetComponent<ExtraMetaData>().myPositionModifierY;
					
		}
		else{
			dragPinchNotification.SetActive(false);
		}
		
		// Puts the pivot and all its descendants on layer 10.
		ViewedObjectModelPivot.gameObject.SetLayerRecursively(10);
		nameAudioSource.clip = Resources.Load(nodeData.nameAudio, typeof(AudioClip)) as AudioClip;
		nameAudioSource.Play();
		audioClipFF = Resources.Load(nodeData.funFactAudio, typeof(AudioClip)) as AudioClip;
		Resources.UnloadUnusedAssets();
		
		TheViewer.SetActive(true);
		
		
		if(!isNodeVideo)
		{
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = true;
			modelIsRotating = true;
		}
		else
		{
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = false;
			modelIsRotating = false;
		}
		ViewedObjectName.text = nodeData.mDisplayName;
		
		// When there is no fun fact, the viewer is forced to fullscreen and the fullscreen button
		// is hidden, so there is no way out of it.
		bool hasFunFact = activeNodeData.funFact != string.Empty;
		ViewerFullScreenButton.SetActive(hasFunFact);
		if(!hasFunFact){
			ToggleFullScreenOn();
		}
		
		SetData();
		
		// Like the drag handlers, this is added on every open. CaveCloseViewer and BackToMainMenu
		// remove it.
		FingerGestures.OnTap += TapViewerPreview;
		tapTimerHack = Time.time;
	}
	
	void PlayNameAudio(){
		nameAudioSource.Stop();
		nameAudioSource.Play();
	}
	
	/// <summary>
	/// Swaps the open node between its video and its model. Fullscreen is turned off first and
	/// restored last, so the layout steps apply to the new child 0. Drag and pinch handlers are
	/// removed or added to match the new content.
	/// </summary>
	void ToggleViewerPrefab(){
		bool resizeAfter = isFullscreen;
		
		if(resizeAfter){
			ToggleFullScreenOff();
		}
		
		// Detached before Destroy, which waits for frame end, so the new content is child 0 when
		// fullscreen is restored.
		GameObject loadedObject = ViewedObjectModelPivot.GetChild(0).gameObject;
		loadedObject.transform.parent = null;
		GameObject.Destroy(loadedObject);
		
		ViewedObjectModelPivot.localRotation = Quaternion.identity;
		
		if(!isNodeVideo){
			loadedObject = Instantiate(VideoObjectTemplate) as GameObject;
			loadedObject.GetComponent<VideoHandler>().path = activeNodeData.mVideoPath;
			modelFingerAnimation.SetActive(false);
			FingerGestures.OnDragMove -= SpinViewerPreview;
			FingerGestures.OnDragBegin -= StartFingerDrag;
			FingerGestures.OnDragEnd -= EndFingerDrag;
			FingerGestures.OnPinchMove -= PinchViewerPreview;
		}
		else
		{
			loadedObject = Instantiate(Resources.Load(activeNodeData.mModelViewerPrefabName, typeof(GameObject))) as GameObject;
			if(!fingerAnimationShown){
				modelFingerAnimation.SetActive(true);
			}
			FingerGestures.OnDragMove += SpinViewerPreview;
			FingerGestures.OnDragBegin += StartFingerDrag;
			FingerGestures.OnDragEnd += EndFingerDrag;
			FingerGestures.OnPinchMove += PinchViewerPreview;
		}
		
		loadedObject.transform.parent = ViewedObjectModelPivot;
		ViewedObjectModelPivot.gameObject.SetLayerRecursively(10);
		loadedObject.transform.localPosition = Vector3.zero;
		
		// Flipped before fullscreen is restored, so ToggleFullScreenOn takes the branch for the
		// new content.
		isNodeVideo = !isNodeVideo;
		
		if(resizeAfter){
			ToggleFullScreenOn();
			
		}
		
	}
	
	/// <summary>
	/// Coroutine that plays the clip through NGUITools after the given number of seconds.
	/// </summary>
	IEnumerator WaitAndPlay(float delay, AudioClip audio){
		yield return new WaitForSeconds(delay);
		NGUITools.PlaySound(audio);
	}
		
	/// <summary>
	/// Stops the fun-fact audio, removes the viewer's handlers and leaves fullscreen. It then hides
	/// the viewer and clears activeNodeData, which turns ReadFunFact into a no-op.
	/// </summary>
	void CaveCloseViewer()
	{
		audio.Stop();
		isNodeVideo = false;
		FingerGestures.OnDragMove -= SpinViewerPreview;
		FingerGestures.OnDragBegin -= StartFingerDrag;
		FingerGestures.OnDragEnd -= EndFingerDrag;
		FingerGestures.OnPinchMove -= PinchViewerPreview;
		FingerGestures.OnTap -= TapViewerPreview;
		ToggleFullScreenOff();
		TheViewer.SetActive(false);
		activeNodeData = null;
	}
	
	void DontShowTipAgain(){
		PlayerPrefs.SetInt("showTip", 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Every handler on the static FingerGestures events is removed before loading mainQ, including
	/// SendClick. Otherwise those events would keep calling this controller after the scene change
	/// destroys it.
	/// </summary>
	void BackToMainMenu()
	{
		CaveMode.instance.DestroyReferences();
		FingerGestures.OnDragMove -= SpinViewerPreview;
		FingerGestures.OnDragBegin -= StartFingerDrag;
		FingerGestures.OnDragEnd -= EndFingerDrag;
		FingerGestures.OnPinchMove -= PinchViewerPreview;
		FingerGestures.OnTap -= TapViewerPreview;
		FingerGestures.OnFingerDown -= SendClick;
		
		Application.LoadLevel("mainQ");
	}
	
	
}
