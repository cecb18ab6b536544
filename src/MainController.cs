/*
 * Runs an augmented-reality map scene: Vuforia image targets report themselves through the static
 * tracker callbacks, and their poses place a shared world holder that carries the current map
 * prefab. Each frame in AR mode a ray from the AR camera acts as a laser pointer; holding it on a
 * node fills a progress slider and opens the viewer for that node. The viewer shows either a 3D
 * model or a video, with audio and text. A digital mode swaps in a flat map seen by a second
 * camera that drag and pinch can move. State is shared through the static instance and the
 * knownTrackers list. FingerGestures handlers are removed and added again as the code moves
 * between map, viewer and scene exit, so each subscription needs its matching removal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;

public class MainController : MonoBehaviour {

	/// <summary>
	/// Trackers currently seen, shared by the static callbacks and the instance. Awake creates it
	/// only if it is null, because static fields outlive a scene load, and Start then always
	/// replaces it with an empty list.
	/// </summary>
	public static List<GameObject> knownTrackers;
	
	public MapModeVersions MapMode;
	public enum MapModeVersions {Explore, QNA}
	
	/// <summary>
	/// Set in Awake. The static callbacks and pointerPosition reach the scene through it, so they
	/// need Awake to have run first.
	/// </summary>
	public static MainController instance;
	
	/// <summary>
	/// True while a demo sheet is tracked without the full unlock. SetNode then skips the
	/// ObjectsViewed counter. It is cleared when the last tracker is lost.
	/// </summary>
	public static bool isTrackingDemo;
	
	private Camera ARCamera;
	private Transform ARCamTransform;
	public GameObject DigitalCamera;
	public GameObject imageTargets;
	public List<GameObject> knownTrackersReference;
	public GameObject Nodes;
	private Vector3 nodesStartPosition;
	private Quaternion nodesStartRotation;
	
	public NodeData activeNodeData;
	private AudioClip audioClipFF;
	public AudioSource nameAudioSource;

	public GameObject[] viewerButtonSets, viewerTitleBGSets;
	public Renderer viewerSphereBG;
	/// <summary>
	/// Time at which SetNode opened the viewer. TapViewerPreview ignores taps for one second after
	/// it.
	/// </summary>
	private float tapTimerHack;
	
	public GameObject dragPinchNotification;

	public bool inCaveMode;
	
	public AudioSource BackgroundAudio;
	public GameObject TheViewer;
	public UILabel ViewedObjectName;
	public UILabel ViewedObjectFunFact;
	public UILabel ViewedObjectSourcesText;
	public Transform ViewedObjectModelPivot;
	public GameObject[]  ViewedObjectIcons;
	public GameObject ViewerFullScreenButton;
	public GameObject ViewerFunFactAudio;
	
	public GameObject ViewerRightWingBackground;
	public UIDraggablePanel ViewerTextPanel;
	
	public GameObject PauseScreen;
	
	public GameObject ARCullField;
	
	public GameObject VideoObjectTemplate;
	
	public GameObject unlockedDigitalModePrompt;
	
	public GameObject[] textCategories;
	public UILabel nodeNameUI;
	
	/// <summary>
	/// positionByX of the viewer pivot, read in Start before any fullscreen change.
	/// ToggleFullScreenOff restores it, and ToggleFullScreenOn sets 0 instead.
	/// </summary>
	private float originalViewerObjectPosition;
	
	/// <summary>
	/// Last hit point found by UpdatePointer. It is kept when a ray misses, and it is read through
	/// pointerPosition.
	/// </summary>
	private Vector3 mPointerPosition;
	
	public GameObject ExploreModeUI;
	
	public Transform bottomRightObject;
	
	public UISprite[] iconsArray;
	public LayerMask mask;
	public GameObject laserBeam;
	public GameObject[] toggleLasers;
	
	public GameObject digitalMap;
	public GameObject digitalMap_Left;
	public GameObject digitalMap_Right;

	public AudioSource bgMusicSource;
	
	/// <summary>
	/// Tracker picked by GetBestTracker at its last countdown. It is returned between picks.
	/// </summary>
	private GameObject lastTracker;
	
	public List<GameObject> AlignImageChart, AlignImageBoxArt;
	
	public GameObject logoAirplane;
	
	private bool hideHowItWorksTutorial = false;
	
	private Node[] allNodes;

	[HideInInspector]
	public bool digitalModeActive;
	public GameObject[] arLaserOnElements;
	public GameObject[] arLaserOffElements;
	public GameObject[] arUIElements;
	public GameObject topARElements;
	public GameObject[] DigitalUIElements;
	private bool isResetting;
	private Vector3 digitalCameraStartingPos;
	
	/// <summary>
	/// When set, the next UpdateNodesPosition call snaps without smoothing and then clears it.
	/// </summary>
	private bool noTrack;
	
	public GameObject mainMapTracker;
	public Transform worldObjectHolder;
	private bool hasUsedTutorial;
	
	/// <summary>
	/// Node the laser hits. It is set together with lastLaserTarget, so both fields name the same
	/// object.
	/// </summary>
	private GameObject currentLaserTarget;
	public UISlider selectionProgress;
	/// <summary>
	/// Latches after one dwell selection so the slider staying at 1 does not open the node again.
	/// CloseViewer clears it.
	/// </summary>
	public bool nodeSelected;
	
	private GameObject currentTopImage;
	private GameObject lastLaserTarget;
	public GameObject[] laserOverrideObjects;
	
	public GameObject tapMePrefab;
	public GameObject tapMePrefabLaser;
	
	/// <summary>
	/// Hint marker currently in the scene. NewTapMe keeps it while it is on screen.
	/// </summary>
	private GameObject currentTapMe;
	
	/// <summary>
	/// Node lists filled once in Start by symbol, from the scene-wide node search. They are not
	/// rebuilt when SwapIcons changes allNodes.
	/// </summary>
	[HideInInspector]
	public List<GameObject> wonderNodes = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> animalNodes = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> otherNodes = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> cultureNodes = new List<GameObject>();
	[HideInInspector]
	public List<DottedLine> dottedLines = new List<DottedLine>();
	
	private GameObject currentMapObject;
	public string[] mapObjectPrefabs;
	
	/// <summary>
	/// Starts as a value none of the Set methods use, so the first SetAll from EnterExploreMode
	/// passes its early-return check.
	/// </summary>
	private string currentActiveNodeSet = "Stuff";
	
	/// <summary>
	/// Maps a node object to another node object of the same name. Both directions get an entry
	/// because Start visits each node of a pair.
	/// </summary>
	public Dictionary<GameObject, GameObject> littleBigNodeConnections = new Dictionary<GameObject,GameObject>();
	
	private bool isMovingViewerModel = false;
	
	public GameObject modelFingerAnimation;
	/// <summary>
	/// Set after the first drag or pinch in the viewer. The finger hint is then no longer shown for
	/// later nodes.
	/// </summary>
	private bool fingerAnimationShown = false;
	
	[HideInInspector]
	public bool isFullscreen = false;
	/// <summary>
	/// Set between EnterCameraMode and ExitCameraMode. CheckPaused keeps the pause screen hidden
	/// while it is set.
	/// </summary>
	private bool cameraModeActive = false;
	
	[HideInInspector]
	public bool isNodeVideo = false;
	/// <summary>
	/// True while PlanetRotate spins the viewer model. The first drag or pinch turns the spin off.
	/// </summary>
	private bool modelIsRotating = false;
	
	/// <summary>
	/// Seconds left before GetBestTracker chooses again among several trackers. It is reset to 3
	/// after each choice.
	/// </summary>
	private float trackerAdjustCooldown = 3f;
	
	/// <summary>
	/// Set during drag and pinch and cleared two frames after either ends. This makes TapMainHUD
	/// ignore the finger-up that finishes a gesture.
	/// </summary>
	private bool cancelTap = false;
	
	private bool showTip = true;
	
	/// <summary>
	/// Countdown in seconds between hint refreshes in ManageARTapMe.
	/// </summary>
	private float timeTillTapMe = 2f;
	private bool lasersOn = true;
	/// <summary>
	/// Index of the one toggleLasers object that is active. TapMainHUD advances it with
	/// wrap-around.
	/// </summary>
	private int laserIndex;
	
	/// <summary>
	/// Acts only on a tracker that is not in the list yet, so repeated found events neither add
	/// duplicates nor call CheckPaused again. The first new tracker seen while not everything is
	/// unlocked shows the prompt and calls UNLOCKALL.
	/// </summary>
	public static void TrackerFound(GameObject foundTracker)
	{
		if(!knownTrackers.Contains(foundTracker))
		{
			if(!IAPHandler._AllUnlocked){
				instance.unlockedDigitalModePrompt.SetActive(true);
				IAPHandler.UNLOCKALL();
			}
			knownTrackers.Add(foundTracker);
			instance.CheckPaused();
		}
	}
	
	/// <summary>
	/// Removing a tracker that is not listed is harmless. When the list becomes empty, the demo
	/// flag is cleared and the world holder returns to the origin. CheckPaused runs on every call.
	/// </summary>
	public static void TrackerLost(GameObject lostTracker)
	{
		if(knownTrackers.Contains(lostTracker))
		{
			knownTrackers.Remove(lostTracker);
		}
		
		if(knownTrackers.Count == 0)
		{
			isTrackingDemo = false;
			instance.worldObjectHolder.transform.position = Vector3.zero;
			instance.worldObjectHolder.transform.rotation = Quaternion.identity;
		}
		instance.CheckPaused();
	}
	
	/// <summary>
	/// The pause screen is shown only when neither camera mode nor digital mode is active and no
	/// tracker is seen. The null checks let a scene run without a pause screen.
	/// </summary>
	public void CheckPaused()
	{
		if(cameraModeActive || digitalModeActive)
		{
			if(PauseScreen != null)
			{
				PauseScreen.SetActive(false);
			}
			return;
		}

		if(knownTrackers.Count < 1)
		{
			if(PauseScreen != null)
			{
				PauseScreen.SetActive(true);
			}
		}
		else
		{
			if(PauseScreen != null)
			{
				PauseScreen.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// When full mode is unlocked, the sheet goes through TrackerFound like any tracker. Otherwise
	/// it is added directly and marked as demo, which skips the unlock prompt and UNLOCKALL.
	/// </summary>
	public static void TrackingDemoSheetFound(GameObject foundTracker)
	{
		if(IAPHandler.isFullModeUnlocked)
		{
			isTrackingDemo = false;
			TrackerFound(foundTracker);
		}
		else
		{
			isTrackingDemo = true;
			if(!knownTrackers.Contains(foundTracker))
			{
				knownTrackers.Add(foundTracker);
			}
			instance.CheckPaused();
		}
	}
	
	public static void TrackingDemoSheetLost(GameObject lostTracker)
	{
		TrackerLost(lostTracker);
	}
	
	/// <summary>
	/// Returns zero while no tracker is seen, so callers never get a hit point left over from
	/// earlier tracking.
	/// </summary>
	public static Vector3 pointerPosition
	{
		get
		{
			if(knownTrackers.Count == 0) return Vector3.zero;
			return MainController.instance.mPointerPosition;
		}
	}
	
	public static void SelectNode(Node node)
	{
		instance.SetNode(node);
	}
	
	/// <summary>
	/// Shows the chart alignment images and hides the box-art set. SetAlignImagesBoxArts below does
	/// the reverse.
	/// </summary>
	private void SetAlignImagesCharts()
	{
		foreach(GameObject obj in AlignImageChart)
		{
			obj.SetActive(true);
		}
		
		foreach(GameObject obj in AlignImageBoxArt)
		{
			obj.SetActive(false);
		}
	}
	
	private void SetAlignImagesBoxArts()
	{
		foreach(GameObject obj in AlignImageChart)
		{
			obj.SetActive(false);
		}
		
		foreach(GameObject obj in AlignImageBoxArt)
		{
			obj.SetActive(true);
		}
	}
	
	/// <summary>
	/// Stores the choice as 1 or 0. Awake reads it back with a default of 0, so a missing key means
	/// the tutorial is shown.
	/// </summary>
	private void HowItWorksCheckbox(bool isChecked)
	{
		hideHowItWorksTutorial = isChecked;
	    PlayerPrefs.SetInt("hideHowItWorksTutorial", isChecked ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Creates the list only if none exists yet, because a static list survives
	/// Application.LoadLevel.
	/// </summary>
	void Awake()
	{
		if(knownTrackers == null)
			knownTrackers = new List<GameObject>();

		instance = this;
		hideHowItWorksTutorial = PlayerPrefs.GetInt("hideHowItWorksTutorial") == 1;
	}

	void Start ()
	{
		// Start always begins with an empty list, whatever earlier scenes or callbacks left in it.
		knownTrackers = new List<GameObject>();
		
		// Needs a VuforiaBehaviour in the scene. Without one, FindObjectOfType returns null and
		// PrimaryCamera throws.
		ARCamera = GameObject.FindObjectOfType<VuforiaBehaviour>().PrimaryCamera;
		
		ARCamTransform = ARCamera.gameObject.transform;
		
		// The tip is shown unless DontShowTipAgain has stored 1.
		if(PlayerPrefs.GetInt("showTip",0)==0){
			showTip = true;
		} else
			showTip = false;
		
		// Points at the same list object, so later adds and removes through the static field show
		// in this field too.
		knownTrackersReference = knownTrackers;
		nodesStartPosition = Nodes.transform.position;
		nodesStartRotation = Nodes.transform.rotation;
		
		originalViewerObjectPosition = ViewedObjectModelPivot.GetComponent<PositionByScreen>().positionByX;
		
		// Pairs nodes that share a name, skipping names that contain _HOLDER in any case. For two
		// nodes A and B both named X, this gives A→B and B→A. With three nodes of one name, each
		// maps to the first other one in array order.
		allNodes = GameObject.FindObjectsOfType(typeof(Node)) as Node[];
		foreach(Node node in allNodes)
		{
			foreach(Node node2 in allNodes)
			{
				if(node.gameObject.name == node2.gameObject.name && node.gameObject != node2.gameObject && !node.gameObject.name.ToUpper().Contains("_HOLDER")  && !littleBigNodeConnections.ContainsKey(node.gameObject))
				{
					littleBigNodeConnections.Add(node.gameObject, node2.gameObject);
				}
			}
			
			// Ancient, Modern and Natural nodes count as wonders unless they are cave nodes. Other
			// symbols go to their own list, and symbols not tested here go to none.
			if(node.mNodeData.mSymbol == NodeData.Symbol.Ancient || node.mNodeData.mSymbol == NodeData.Symbol.Modern || node.mNodeData.mSymbol == NodeData.Symbol.Natural)
			{
				if(!wonderNodes.Contains(node.gameObject) && !node.isCaveNode)
				{
					wonderNodes.Add(node.gameObject);
				}
			}
			else if(node.mNodeData.mSymbol == NodeData.Symbol.Animal)
			{
				if(!animalNodes.Contains(node.gameObject))
				{
					animalNodes.Add(node.gameObject);
				}
			}
			else if(node.mNodeData.mSymbol == NodeData.Symbol.Other)
			{
				if(!otherNodes.Contains(node.gameObject))
				{
					otherNodes.Add(node.gameObject);
				}
			}
			else if(node.mNodeData.mSymbol == NodeData.Symbol.Culture)
			{
				if(!cultureNodes.Contains(node.gameObject))
				{
					cultureNodes.Add(node.gameObject);
				}
			}
		}
		
		// TapMainHUD stays subscribed until SetNode or BackToMainMenu removes it. CloseViewer and
		// CaveCloseViewer add it back.
		FingerGestures.OnFingerUp += TapMainHUD;
		
		// Through SetAll, this loads the first map prefab and replaces allNodes with that prefab's
		// nodes. The scene-wide node array above is used only for the pairing and the lists.
		EnterExploreMode();
		
		// A GameObject named BGMusic with an AudioSource must exist in the scene, or this throws.
		bgMusicSource = GameObject.Find("BGMusic").GetComponent<AudioSource>();
	}

	/// <summary>
	/// Triggers one autofocus pass on a tap, but only while no tracker is seen.
	/// </summary>
	private void CameraFocus()
	{
		if (knownTrackers.Count < 1)
			CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
	}
	
	/// <summary>
	/// Applies digitalModeActive to cameras, maps and UI sets. The map gesture handlers are removed
	/// first so that entering digital mode again does not subscribe them twice. Removing a handler
	/// that is not subscribed does nothing. Destroy is permanent, so node renderers and
	/// topARElements stay gone after a later switch back to AR.
	/// </summary>
	private void DigitalOrAR()
	{
		FingerGestures.OnDragMove -= OnDrag;
		FingerGestures.OnDragEnd -= OnDragEnd;
		FingerGestures.OnPinchMove -= OnPinch;
		FingerGestures.OnPinchEnd -= OnPinchEnd;
		
		if(digitalModeActive)
		{
			foreach(Node node in allNodes)
			{
				Destroy(node.gameObject.renderer);
			}
			
			digitalMap.SetActive(true);
			digitalMap_Left.SetActive(true);
			digitalMap_Right.SetActive(true);
			digitalMap_Left.renderer.material.mainTexture = Resources.Load("DigitalMap_Left") as Texture;
			digitalMap_Right.renderer.material.mainTexture = Resources.Load("DigitalMap_Right") as Texture;
			
			laserBeam.SetActive(false);
			DigitalCamera.SetActive(true);
			ARCamera.gameObject.SetActive(false);
			PauseScreen.SetActive(false);
			
			foreach(GameObject go in arUIElements)
				go.SetActive(false);
			
			foreach(GameObject go in DigitalUIElements)
				go.SetActive(true);
				
			// Recorded on each entry into digital mode. ResetCameraCoroutine moves the camera back
			// to it.
			digitalCameraStartingPos = DigitalCamera.transform.position;
			
			Destroy(topARElements);
			
			// These handlers are added on every entry into digital mode, and removed above on every
			// switch. SetNode and BackToMainMenu remove them, and CloseViewer adds them again.
			FingerGestures.OnDragMove += OnDrag;
			FingerGestures.OnDragEnd += OnDragEnd;
			
			FingerGestures.OnPinchMove += OnPinch;
			FingerGestures.OnPinchEnd += OnPinchEnd;
		}
		else
		{
			digitalMap.SetActive(false);
			
			DigitalCamera.SetActive(false);
			ARCamera.gameObject.SetActive(true);
			imageTargets.SetActive(true);
			laserBeam.SetActive(lasersOn);
			
			foreach(GameObject go in DigitalUIElements)
				go.SetActive(false);
			
			foreach(GameObject go in arUIElements)
				go.SetActive(true);
			
			CheckPaused();
		}
		
		// Frees assets no longer referenced, such as the map textures after a switch.
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// The flag must be set before DigitalOrAR reads it. The hint is then rebuilt because the
	/// camera has changed.
	/// </summary>
	private void SetAR()
	{
		digitalModeActive = false;
		DigitalOrAR();
		ForceNewTapMe();
	}
	
	private void SetDigital()
	{
		digitalModeActive = true;
		DigitalOrAR();
		ForceNewTapMe();
	}
	
	/// <summary>
	/// The isResetting guard stops a second reset from starting while one runs. OnDrag and OnPinch
	/// also ignore input until it finishes.
	/// </summary>
	void ResetCamera()
	{
		if(isResetting) return;
		StartCoroutine("ResetCameraCoroutine");
	}
	
	/// <summary>
	/// Moves the camera back over 0.5 seconds and lerps the field of view to 60 over the same time.
	/// Starting at 30, the view reaches 45 after 0.25 s. Near 0.49 s it passes 59.5 and snaps to
	/// 60, which ends the loop. Lerp clamps at 1, so 60 is reached at 0.5 s anyway.
	/// </summary>
	IEnumerator ResetCameraCoroutine()
	{
		isResetting = true;
	
		iTween.MoveTo(DigitalCamera, digitalCameraStartingPos, 0.5f);
		
		float cachedTime = Time.time;
		float	currentFOV = DigitalCamera.camera.fieldOfView;
		while(DigitalCamera.camera.fieldOfView != 60) 
		{
			UnityEngine.Debug.LogWarning(Time.time - cachedTime + "/ 0.5f");
			DigitalCamera.camera.fieldOfView = Mathf.Lerp(currentFOV, 60, (Time.time - cachedTime) / 0.5f);
			if(DigitalCamera.camera.fieldOfView >= 59.5f)
			{
				DigitalCamera.camera.fieldOfView = 60f;
				
			}
			yield return null;
		}
		
		isResetting = false;
	}
	
	/// <summary>
	/// Pans the digital camera across X and Z against the finger motion. The step is scaled by
	/// frame time and by fieldOfView/60, so at 30 degrees it moves half as far as at 60. The result
	/// is clamped to x in [-15, 15] and z in [-10, 10].
	/// </summary>
	void OnDrag(Vector2 _fingerPos, Vector2 _delta)
	{
		if(isResetting) return;
		
		cancelTap = true;
		
		Vector3 dragModifier = new Vector3(-_delta.x, 0, -_delta.y);
		
		dragModifier *= Time.deltaTime * DigitalCamera.camera.fieldOfView / 60;
		DigitalCamera.transform.position += dragModifier;
		
		if(DigitalCamera.transform.position.x > 15) 	DigitalCamera.transform.position = DigitalCamera.transform.position.WithX(15);
		if(DigitalCamera.transform.position.x < -15) 	DigitalCamera.transform.position = DigitalCamera.transform.position.WithX(-15);
		if(DigitalCamera.transform.position.z > 10) 	DigitalCamera.transform.position = DigitalCamera.transform.position.WithZ(10);
		if(DigitalCamera.transform.position.z < -10)	DigitalCamera.transform.position = DigitalCamera.transform.position.WithZ(-10);
	}
	
	/// <summary>
	/// Keeps taps cancelled until CancelTapWait clears the flag two frames later.
	/// </summary>
	void OnDragEnd(Vector2 _fingerPos)
	{
		cancelTap = true;
		StartCoroutine(CancelTapWait());
	}
	
	/// <summary>
	/// A positive delta lowers the field of view. For example, delta 30 at 0.02 s per frame removes
	/// 1.2 degrees. The result is clamped to [10, 60], and the upper bound is what
	/// ResetCameraCoroutine returns to.
	/// </summary>
	void OnPinch(Vector2 _finger1, Vector2 _finger2, float _delta)
	{
		if(isResetting) return;

		cancelTap = true;
		
		DigitalCamera.camera.fieldOfView += -_delta * Time.deltaTime * 2;
		if(DigitalCamera.camera.fieldOfView > 60) 	DigitalCamera.camera.fieldOfView = 60f;
		if(DigitalCamera.camera.fieldOfView < 10) 	DigitalCamera.camera.fieldOfView = 10f;
	}
	
	void OnPinchEnd(Vector2 _finger1, Vector2 _finger2)
	{
		cancelTap = true;
		StartCoroutine(CancelTapWait());
	}
	
	/// <summary>
	/// Waits two frames so the finger-up event of the ending gesture still sees cancelTap set.
	/// </summary>
	IEnumerator CancelTapWait()
	{
		yield return null;
		yield return null;
		cancelTap = false;
	}
	
	/// <summary>
	/// UI takes priority: the click is sent only when a ray from the UI camera hits nothing. It
	/// then goes as OnClick to whatever collider Camera.main hits. Both rays use
	/// Input.mousePosition, not fingerPos.
	/// </summary>
	private void SendClick(int index, Vector2 fingerPos)
	{
		if (UICamera.mainCamera == null || !Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity))
		{
			RaycastHit rhit;
			if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out rhit))
				rhit.collider.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The Q and W keys switch between digital and AR mode. The laser pointer runs only in AR.
	/// </summary>
	void Update()
	{
		if(Input.GetMouseButtonDown(0)) {
			CameraFocus();
		}
		
		if(Input.GetKeyDown(KeyCode.Q))
			SetDigital();
		
		if(Input.GetKeyDown(KeyCode.W))
			SetAR();
		
		if (!digitalModeActive)
			ManageLaserPointer();
	}

	/// <summary>
	/// Runs after every Update of the frame, so the holder follows tracker poses set during it.
	/// </summary>
	void LateUpdate()
	{
		AverageWorldPosition();
	}
	
	/// <summary>
	/// If the main map tracker is seen, the holder copies its pose. Otherwise each tracker's pose,
	/// undone by its stored start pose, gives an estimate of the map origin. The estimates are
	/// blended by repeated halving, so later trackers weigh more. With three estimates e0, e1 and
	/// e2, the result is e0/4 + e1/4 + e2/2. Every listed tracker needs a
	/// MapPieceTrackableEventHandler.
	/// </summary>
	void AverageWorldPosition()
	{
		if(knownTrackers.Count < 1) return;
		
		if( TheViewer.activeSelf ) 
		{
			worldObjectHolder.position = Vector3.zero;
			worldObjectHolder.rotation = Quaternion.identity;
		}
		
		if(knownTrackers.Contains(mainMapTracker))
		{
			worldObjectHolder.position = mainMapTracker.transform.position;
			worldObjectHolder.rotation = mainMapTracker.transform.rotation;
			return;
		}
		MapPieceTrackableEventHandler mapPieceHandler = knownTrackers[0].GetComponent<MapPieceTrackableEventHandler>();
		// rotationChange is the tracker's turn away from its start rotation. Turning the negated
		// start offset by it and adding the tracker position puts the origin where the piece
		// expects it.
		Quaternion rotationChange = knownTrackers[0].transform.rotation * Quaternion.Inverse(mapPieceHandler.startRotation);
		Vector3 newPosition = rotationChange * -mapPieceHandler.startPosition + knownTrackers[0].transform.position;
		
		Quaternion averageRotation = rotationChange;
		Vector3 averagePosition = newPosition;
		
		foreach(GameObject tracker in knownTrackers)
		{
			mapPieceHandler = tracker.GetComponent<MapPieceTrackableEventHandler>();
			rotationChange = tracker.transform.rotation * Quaternion.Inverse(mapPieceHandler.startRotation);
			newPosition = rotationChange * -mapPieceHandler.startPosition + tracker.transform.position;
			
			averagePosition = Vector3.Lerp(averagePosition, newPosition, 0.5f);
			averageRotation = Quaternion.Slerp(averageRotation, rotationChange, 0.5f);
		}
		
		worldObjectHolder.position = averagePosition;
		worldObjectHolder.rotation = averageRotation;
	}
	
	/// <summary>
	/// Casts from the centre of the AR camera along its view and keeps the previous point when
	/// nothing is hit.
	/// </summary>
	void UpdatePointer()
	{
		RaycastHit hit;
		Ray ray = new Ray(ARCamera.transform.position, ARCamera.transform.forward);
		// A layer mask of -10 is all bits except 0 and 3.
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, -10))
		{
			mPointerPosition = hit.point;
		}
	}
	
	/// <summary>
	/// Needs at least one tracker, since GetBestTracker returns null for none and the GetComponent
	/// call would then throw. Nodes are parented to the tracker for a moment so their local offset
	/// can be set, then returned to the old parent. The offset is divided by the tracker's X scale.
	/// With one tracker the pose snaps. With more, it moves from the old pose toward the new one.
	/// At 60 fps the position factor is about 0.67 and the rotation factor 0.25.
	/// </summary>
	void UpdateNodesPosition()
	{
		GameObject chosenTracker = GetBestTracker();
		
		Vector3 chosenTrackerStartingPosition = chosenTracker.GetComponent<MapPieceTrackableEventHandler>().startPosition;
		
		Transform parentTransform = Nodes.transform.parent;
		
		Nodes.transform.parent = chosenTracker.transform;
		
		Vector3 localNodePosition = (nodesStartPosition - chosenTrackerStartingPosition) / chosenTracker.transform.localScale.x;
		
		Vector3 currentNodePosition = Nodes.transform.position;
		Quaternion currentNodeRotation = Nodes.transform.rotation;

		Nodes.transform.localPosition = localNodePosition;
		Nodes.transform.localRotation = Quaternion.identity;
		
		Nodes.transform.parent = parentTransform;
		
		if(knownTrackers.Count == 1)
			return;
		
		if(noTrack)
		{
			noTrack = false;
			return;
		}
		
		Debug.DrawLine(Nodes.transform.position, currentNodePosition, Color.cyan, 4f);
		
		Nodes.transform.position = Vector3.Slerp(currentNodePosition, Nodes.transform.position, Time.deltaTime * 40);
		Nodes.transform.rotation = Quaternion.Slerp(currentNodeRotation, Nodes.transform.rotation, Time.deltaTime * 15);
	}
	
	/// <summary>
	/// Any tracker named Map_Full wins at once. Otherwise angles between each tracker's up axis and
	/// Nodes.up are sorted, trimmed from both ends while more than three remain, and the one at
	/// index 1 is picked. Example: angles 2, 5, 9, 14, 20 trim to 5, 9, 14, so 9 is picked. Angles
	/// 4 and 7 give 7. Equal angles keep the later tracker. Between picks the stored lastTracker is
	/// returned, which is null before the first pick.
	/// </summary>
	GameObject GetBestTracker()
	{
		if(knownTrackers.Count == 0)
		{
			return null;
		}
		else if(knownTrackers.Count == 1)
		{
			return knownTrackers[0];
		}
		else
		{
			GameObject chosenTracker = null;
			Dictionary<float, GameObject> trackerByAngle = new Dictionary<float, GameObject>();
			List<float> trackerAngles = new List<float>();
			foreach(GameObject tracker in knownTrackers)
			{
				if(tracker.name == "Map_Full")
				return tracker;
				
				float trackerAngle = Vector3.Angle(Nodes.transform.up, tracker.transform.up);
				trackerByAngle[trackerAngle] = tracker;
				trackerAngles.Add(trackerAngle);
			}
			
			trackerAdjustCooldown -= Time.deltaTime;
			
			if(trackerAdjustCooldown <= 0)
			{
				trackerAdjustCooldown = 3;
			
				trackerAngles.Sort();
				
				while(trackerAngles.Count > 3)
				{
					trackerAngles.RemoveAt(0);
					trackerAngles.RemoveAt(trackerAngles.Count - 1);
				}
				chosenTracker = trackerByAngle[trackerAngles[1]];
			
				lastTracker = chosenTracker;
				
				return chosenTracker;
			}
			else
			{
				return lastTracker;
			}
		}
	}

	/// <summary>
	/// hasUsedTutorial becomes true the first time. SetAll then loads the default map, and LaserOn
	/// turns the pointer on.
	/// </summary>
	void EnterExploreMode()
	{
		ExploreModeUI.SetActive(true);
		MapMode = MapModeVersions.Explore;
		
		if(!hasUsedTutorial)
		{
			hasUsedTutorial = true;
		}
		SetAll();
		LaserOn();
	}
	
	/// <summary>
	/// Hides the explore UI, and MapMode stays Explore.
	/// </summary>
	void ReturnMainMenu()
	{
		ExploreModeUI.SetActive(false);
		MapMode = MapModeVersions.Explore;
	}
	
	/// <summary>
	/// Each Set method returns early if its set is already active. Otherwise it highlights an icon
	/// pair through ColorIcons, shows one text category and loads the map prefab of the same index.
	/// Ancient uses index 0 with icons 0 and 1, and it is the only set that hides the airplane
	/// logo.
	/// </summary>
	void SetAncient()
	{
		if(currentActiveNodeSet == "Ancient") return;
		
		currentActiveNodeSet = "Ancient";
		ColorIcons(0,1);
		
		foreach(GameObject go in textCategories)
			go.SetActive(false);
		
		textCategories[0].SetActive(true);
		
		SwapIcons(0);
		
		if(!lasersOn)
			nodeNameUI.text = "Tap any wonder!";
		
		logoAirplane.SetActive(false);
		
		ForceNewTapMe();
	}
	
	/// <summary>
	/// Modern uses index 1 and icons 2 and 3.
	/// </summary>
	void SetModern()
	{
		if(currentActiveNodeSet == "Modern") return;
		
		currentActiveNodeSet = "Modern";
		ColorIcons(2,3);
		
		foreach(GameObject go in textCategories)
			go.SetActive(false);
		
		textCategories[1].SetActive(true);
		
		SwapIcons(1);
		
		if(!lasersOn)
			nodeNameUI.text = "Tap any wonder!";
		
		logoAirplane.SetActive(true);
		
		ForceNewTapMe();
	}
	
	/// <summary>
	/// Natural uses index 2 and icons 4 and 5.
	/// </summary>
	void SetNatural()
	{
		if(currentActiveNodeSet == "Natural") return;
		
		currentActiveNodeSet = "Natural";
		ColorIcons(4,5);
		
		foreach(GameObject go in textCategories)
			go.SetActive(false);
		
		textCategories[2].SetActive(true);
		
		SwapIcons(2);
		
		if(!lasersOn)
			nodeNameUI.text = "Tap any wonder!";
		
		logoAirplane.SetActive(true);
		
		ForceNewTapMe();
	}
	
	/// <summary>
	/// All uses index 3 and icons 6 and 7. NewTapMe places the hint differently for this set.
	/// </summary>
	void SetAll()
	{
		if(currentActiveNodeSet == "All") return;
		
		currentActiveNodeSet = "All";
		ColorIcons(6,7);
		
		foreach(GameObject go in textCategories)
			go.SetActive(false);
		
		textCategories[3].SetActive(true);
		
		SwapIcons(3);
		
		if(!lasersOn)
			nodeNameUI.text = "Tap any wonder or icon!";
		
		logoAirplane.SetActive(true);
		
		ForceNewTapMe();
	}
	
	/// <summary>
	/// Dwell selection. Any active override object, no tracker, or lasers off resets the slider and
	/// stops. Aiming at a node fills the slider by 1 per second, so about one second of steady aim
	/// selects it.
	/// </summary>
	void ManageLaserPointer()
	{
		bool laserControlled = false;
		foreach(GameObject go in laserOverrideObjects)
		{
			if(go.activeSelf)
				laserControlled = true;
		}
		
		if(knownTrackers.Count < 1 || !lasersOn || laserControlled)
		{
			selectionProgress.sliderValue = 0;
			return;
		}
		
		if(currentTopImage != null)
		{
			// Clears the highlight from the last frame. It is turned on again below only if the
			// ray still rests on a node.
			currentTopImage.transform.GetChild(0).gameObject.SetActive(false);
		}
		
		RaycastHit hit;
		if(Physics.Raycast(new Ray(ARCamTransform.position, ARCamTransform.forward), out hit, 100f, mask))
		{
			LaserDot(hit);
			
			if(hit.collider.CompareTag("Node"))
			{
				
				currentLaserTarget = hit.collider.gameObject;
				lastLaserTarget = currentLaserTarget;
				
				nodeNameUI.text = currentLaserTarget.GetComponent<Node>().mNodeData.mDisplayName;
				
				selectionProgress.sliderValue += 1 * Time.deltaTime;
				currentTopImage = currentLaserTarget.GetComponent<Node>().myTopImage;
				currentTopImage.transform.GetChild(0).gameObject.SetActive(true);
				
				if(selectionProgress.sliderValue >= 1f)
				{
					if(nodeSelected)
						return;
					
					nodeSelected = true;
					
					SelectNode(currentLaserTarget.GetComponent<Node>());
				}
				
				return;
			}
			else if(lastLaserTarget != null)
			{
				if(Vector3.Distance(lastLaserTarget.transform.position, hit.point) < .5f){
					selectionProgress.sliderValue += 1 * Time.deltaTime;
					currentTopImage = currentLaserTarget.GetComponent<Node>().myTopImage;
					currentTopImage.transform.GetChild(0).gameObject.SetActive(true);
					nodeNameUI.text = currentLaserTarget.GetComponent<Node>().mNodeData.mDisplayName;
					if(selectionProgress.sliderValue >= 1f){
						if(nodeSelected)
							return;
					
						nodeSelected = true;
					
						SelectNode(currentLaserTarget.GetComponent<Node>());
					}
				} else {
				nodeNameUI.text = string.Empty;
					selectionProgress.sliderValue = 0;
				}
				
			}
		} else
		{
				nodeNameUI.text = string.Empty;
				selectionProgress.sliderValue = 0;
		}
	}
	
	/// <summary>
	/// While no override object is active, calls NewTapMe every 2 seconds.
	/// </summary>
	void ManageARTapMe()
	{
		bool laserControlled = false;
		foreach(GameObject go in laserOverrideObjects)
		{
			if(go.activeSelf)
				laserControlled = true;
		}
		
		if(!laserControlled)
		{
			timeTillTapMe -= Time.deltaTime;
			if(timeTillTapMe < 0f)
			{
				NewTapMe();
				timeTillTapMe = 2f;
			}
		}
		
		
	}
	
	/// <summary>
	/// An existing marker whose position projects inside the screen is kept. Otherwise the first
	/// node of allNodes that projects on screen gets a new marker, and the laser variant is used in
	/// AR with lasers on. If no node is on screen, nothing changes.
	/// </summary>
	void NewTapMe()
	{
		Debug.Log("creating tapme");
		
		if(!Camera.main) return;
		
		if(currentTapMe)
		{
			Vector3 v = Camera.main.WorldToScreenPoint(currentTapMe.transform.position);
			if(v.x > 0 && v.x < Screen.width && v.y > 0 && v.y < Screen.height) 
			{
			    return;
			}
		}
		
		foreach(Node node in allNodes)
		{
			Vector3 v = Camera.main.WorldToScreenPoint(node.gameObject.transform.position);
			if(v.x > 0 && v.x < Screen.width && v.y > 0 && v.y < Screen.height) 
			{
			    if(currentTapMe) 
					Destroy(currentTapMe);
				
				if(lasersOn && !digitalModeActive)
					currentTapMe = (GameObject)Instantiate(tapMePrefabLaser);
				else
					currentTapMe = (GameObject)Instantiate(tapMePrefab);
				
				
				// In the All set the marker sits beside the node under its parent, dropped to Y 0.
				// Other sets put it under the node's TapMe child, which each such node must have.
				if(currentActiveNodeSet == "All" )
				{
					currentTapMe.transform.parent = node.transform.parent;
					currentTapMe.transform.localPosition = node.transform.localPosition.WithY(0f);
					currentTapMe.transform.localRotation = Quaternion.Euler(-90f, 180, 0);
				}
				else
				{
					currentTapMe.transform.parent = node.gameObject.transform.Find("TapMe");
					currentTapMe.transform.localPosition = Vector3.zero;
					currentTapMe.transform.localRotation = Quaternion.Euler( 0, 90, -90);
				}
				currentTapMe.transform.localScale = Vector3.one;
				return;
			}
		}
	}
	
	/// <summary>
	/// Clears the field as well, because Destroy waits for the end of the frame. Without that,
	/// NewTapMe would see the old marker and keep it.
	/// </summary>
	void ForceNewTapMe()
	{
		if(currentTapMe) 
		{
			Destroy(currentTapMe);
			currentTapMe = null;
		}
		NewTapMe();
	}
	
	/// <summary>
	/// Points the beam at the hit and sets its Z scale to the hit distance. A hit 3.2 units away
	/// gives a Z scale of 3.2.
	/// </summary>
	void LaserDot(RaycastHit _rInfo)
	{
		if(laserBeam.activeSelf)
			laserBeam.transform.LookAt( _rInfo.point, ARCamera.transform.up );
		
		if(laserBeam.activeSelf)
			laserBeam.transform.localScale = Vector3.one.WithZ(_rInfo.distance);
	}
	
	/// <summary>
	/// Icons named with Icon get a half-alpha tint: white for the chosen pair and black for the
	/// rest. Other sprites turn cyan and move their parent to X 84.5 when chosen, or turn white at
	/// X 66.2 when not.
	/// </summary>
	void ColorIcons(int _icon, int _icon2)
	{
		for(int i = 0; i < iconsArray.Length; i++)
		{
			if(i == _icon || i == _icon2)
			{
				if(iconsArray[i].gameObject.name.Contains("Icon")) 
					iconsArray[i].color = Color.white.WithAlpha(0.5f);
				else
				{
					iconsArray[i].color = Color.cyan;
					iconsArray[i].transform.parent.localPosition = iconsArray[i].transform.parent.localPosition.WithX( 84.5f );
				}
			}
			else
			{
				if(iconsArray[i].gameObject.name.Contains("Icon")) 
					iconsArray[i].color = Color.black.WithAlpha(0.5f);
				else
				{
					iconsArray[i].color = Color.white;
					iconsArray[i].transform.parent.localPosition = iconsArray[i].transform.parent.localPosition.WithX( 66.2f );
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles every registered line whose direct parent is the given object.
	/// </summary>
	public void SetObjectDottedLineActive(GameObject _dottedLineParent, bool _setActive)
	{
		foreach(DottedLine line in dottedLines)
		{
			if(line.gameObject.transform.parent.gameObject == _dottedLineParent)
			{
				line.gameObject.SetActive(_setActive);
			}
		}
	}
	
	void SwapIcons(int _index)
	{
		if(currentMapObject) 
		{
			Destroy(currentMapObject);
			currentMapObject = null;
		}
		
		Resources.UnloadUnusedAssets();
		
		// Swapping the set replaces the map prefab, then allNodes is taken from the new map alone:
		// the old map is destroyed only at the end of the frame, so a scene search still finds it.
		currentMapObject = (GameObject)Instantiate(Resources.Load(mapObjectPrefabs[_index]));
		currentMapObject.transform.parent = worldObjectHolder;
		currentMapObject.transform.localPosition = Vector3.zero;
		currentMapObject.transform.localRotation = Quaternion.identity;
		currentMapObject.transform.localScale = Vector3.one;
		
		allNodes = currentMapObject.GetComponentsInChildren<Node>();
	}
	
	/// <summary>
	/// Toggles fun-fact playback on this object's AudioSource. Starting it lowers the music to 0.1,
	/// and stopping it, or the clip ending, restores 0.25. Nothing happens when no node is open.
	/// </summary>
	void ReadFunFact()
	{
		if ( activeNodeData != null )
		{
			if(nameAudioSource.isPlaying) nameAudioSource.Stop();
			
			if(audio.isPlaying)
			{
				bgMusicSource.volume = 0.25f;
				audio.Stop();
			}
			else
			{
				bgMusicSource.volume = 0.1f;
				audio.Play();
				StartCoroutine(MusicVolumeAfterFunFact());
			}
		}
	}
	
	IEnumerator MusicVolumeAfterFunFact()
	{
		while(audio.isPlaying) 
		{
			yield return null;
		}
		
		bgMusicSource.volume = 0.25f;
	}
	
	/// <summary>
	/// Marks the drag as moving the model only when it starts on a collider tagged Node under the
	/// UI camera.
	/// </summary>
	void StartFingerDrag(Vector2 fingerPos, Vector2 _startPos)
	{
		RaycastHit raycastHit;
		if (Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, -10000f)), out raycastHit))
		{
			if(raycastHit.collider.CompareTag("Node"))
			{
				isMovingViewerModel = true;
			}
		}
	}
	
	void EndFingerDrag(Vector2 fingerPos)
	{
		isMovingViewerModel = false;
	}
	
	/// <summary>
	/// When not fullscreen, drags on the right half are ignored. The first drag stops the auto spin
	/// and retires the finger hint. In camera mode, a drag that began on the model moves it to
	/// follow the finger, measured from the screen centre. Otherwise the larger axis wins: delta
	/// (10, 3) spins the model about its own up axis, and (2, 8) tilts the pivot about world X.
	/// </summary>
	void SpinViewerPreview(Vector2 fingerPos, Vector2 delta)
	{
		if(fingerPos.x > Screen.width * 0.5f && !isFullscreen)
			return;
		
		if(modelIsRotating)
		{
			modelIsRotating = false;
			
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = false;
		}
		
		if(modelFingerAnimation.activeSelf)
		{
			modelFingerAnimation.SetActive(false);
			fingerAnimationShown = true;
		}
		
		if(isMovingViewerModel && cameraModeActive)
		{
			ViewedObjectModelPivot.localPosition = new Vector3((Screen.width / 2 - fingerPos.x) * -1, (Screen.height / 2 - fingerPos.y) * -1, 2446);
		}
		else
		if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
		{
			ViewedObjectModelPivot.GetChild(0).RotateAround(ViewedObjectModelPivot.GetChild(0).up, -delta.x * Time.deltaTime * 0.25f);
		}
		else
		{
			ViewedObjectModelPivot.RotateAround(Vector3.right, delta.y * Time.deltaTime * 0.25f);
		}
	}
	
	/// <summary>
	/// Scale changes by 0.01 per unit of delta. Scale 1 with delta 20 gives 1.2. The result is kept
	/// within [0.5, 2].
	/// </summary>
	void PinchViewerPreview(Vector2 fingerOne, Vector2 fingerTwo, float delta)
	{
		if(fingerOne.x > Screen.width * 0.5f && !isFullscreen)
			return;
		
		
		if(modelIsRotating)
		{
			modelIsRotating = false;
			
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = false;
		}
		if(modelFingerAnimation.activeSelf)
		{
			modelFingerAnimation.SetActive(false);
			fingerAnimationShown = true;
		}
			
		float viewerObjectScale = ViewedObjectModelPivot.transform.localScale.x;
		
		viewerObjectScale += delta * 0.01f;
		
		if(viewerObjectScale < 0.5f)
			viewerObjectScale = 0.5f;
		
		viewerObjectScale = Mathf.Clamp(viewerObjectScale, 0, 2);
		
		ViewedObjectModelPivot.transform.localScale = Vector3.one * viewerObjectScale;
	}
	
	void TapViewerPreview(Vector2 fingerPos)
	{
		if(Time.time - tapTimerHack < 1f) return;
		
		if(!isFullscreen && fingerPos.x < Screen.width * 0.5f)
			return;
	}
	
	void ToggleFullScreen()
	{
		if (isFullscreen)
			ToggleFullScreenOff();
		else
			ToggleFullScreenOn();
	}
	
	/// <summary>
	/// For a video node this only starts playback and leaves the layout alone. Otherwise it centres
	/// the pivot, raises it to Y 50, hides the right wing and shows button set 1.
	/// </summary>
	void ToggleFullScreenOn()
	{
		if(isNodeVideo)
		{
			ViewedObjectModelPivot.GetChild(0).GetComponentInChildren<VideoHandler>().StartPlay();
			return;
		}
		
		isFullscreen = true;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().positionByX = 0;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().CheckPosition();
		ViewedObjectModelPivot.GetChild(0).localPosition = Vector3.zero;
		
		if(isNodeVideo)
		{
			ViewedObjectModelPivot.GetChild(0).GetComponent<ResizeByScreen>().percentWidth = 1f;
		}
		else
		{
			ViewedObjectModelPivot.transform.localScale = Vector3.one;
		}
		
		ViewedObjectModelPivot.transform.localPosition = ViewedObjectModelPivot.transform.localPosition.WithY(50);
		
		ViewerRightWingBackground.SetActive(false);
		
		viewerButtonSets[0].SetActive(false);
		viewerButtonSets[1].SetActive(true);
		viewerButtonSets[2].SetActive(false);
		
		if(modelFingerAnimation.activeSelf)
		{
			modelFingerAnimation.GetComponent<PositionByScreen>().positionByX = 0;
			modelFingerAnimation.GetComponent<PositionByScreen>().CheckPosition();
		}
	}
	
	/// <summary>
	/// Restores the saved X position, Y 0, the right wing and button set 0. For video the content
	/// width goes back to 48 percent of the screen.
	/// </summary>
	void ToggleFullScreenOff()
	{
		isFullscreen = false;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().positionByX = originalViewerObjectPosition;
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().CheckPosition();
		ViewedObjectModelPivot.GetChild(0).localPosition = Vector3.zero;
		
		if(isNodeVideo)
		{
			ViewedObjectModelPivot.GetChild(0).GetComponent<ResizeByScreen>().percentWidth = 0.48f;
		}
		else
		{
			ViewedObjectModelPivot.transform.localScale = Vector3.one;
		}
		
		ViewedObjectModelPivot.transform.localPosition = ViewedObjectModelPivot.transform.localPosition.WithY(0);
		
		ViewerRightWingBackground.SetActive(true);
		
		viewerButtonSets[0].SetActive(true);
		viewerButtonSets[1].SetActive(false);
		viewerButtonSets[2].SetActive(false);
		
		if(modelFingerAnimation.activeSelf)
		{
			modelFingerAnimation.GetComponent<PositionByScreen>().positionByX = originalViewerObjectPosition;
			modelFingerAnimation.GetComponent<PositionByScreen>().CheckPosition();
		}
	}
	
	/// <summary>
	/// Makes the viewer sphere background fully transparent and, in digital mode, turns the AR
	/// camera back on. The flag is set before CheckPaused so the pause screen stays hidden.
	/// Children whose names contain DISK, in any case, stop rendering.
	/// </summary>
	private void EnterCameraMode()
	{
		viewerSphereBG.material.color = Color.white.WithAlpha(0f);
		
		if(inCaveMode)
		{
			CaveMode.instance.mCamera.enabled = false;
		}
		
		if(digitalModeActive)
		{
			ARCamera.gameObject.SetActive(true);
			DigitalCamera.SetActive(false);
			
		}
		
		if(lasersOn)
			laserBeam.SetActive(false);
		
		if(ARCullField != null)
			ARCullField.SetActive(true);
		
		cameraModeActive = true;
		CheckPaused();
		
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().setX = false;
		
		Transform[] modelChildren = ViewedObjectModelPivot.GetComponentsInChildren<Transform>();
		
		foreach(Transform modelChild in modelChildren)
		{
			if(modelChild.gameObject.name.ToUpper().Contains("DISK"))
				modelChild.gameObject.renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Reverses EnterCameraMode and then calls ToggleFullScreen, which flips the fullscreen state.
	/// </summary>
	private void ExitCameraMode()
	{
		viewerSphereBG.material.color = Color.white;
		
		if(inCaveMode)
		{
			CaveMode.instance.mCamera.enabled = true;
		}
		
		if(digitalModeActive)
		{
			ARCamera.gameObject.SetActive(false);
			DigitalCamera.SetActive(true);
			
		}
		
		if(lasersOn)
			laserBeam.SetActive(true);
		
		if(ARCullField != null)
			ARCullField.SetActive(false);
		
		cameraModeActive = false;
		CheckPaused();
		
		ViewedObjectModelPivot.GetComponent<PositionByScreen>().setX = true;
		
		Transform[] modelChildren = ViewedObjectModelPivot.GetComponentsInChildren<Transform>();
		
		foreach(Transform modelChild in modelChildren)
		{
			if(modelChild.gameObject.name.ToUpper().Contains("DISK"))
				modelChild.gameObject.renderer.enabled = true;
		}
		ToggleFullScreen();
	}
	
	/// <summary>
	/// Assumes SetNode has already loaded audioClipFF for the same node. The text panel scroll is
	/// reset for the new text.
	/// </summary>
	void SetData()
	{
		ViewedObjectFunFact.text = activeNodeData.funFact;
		ViewedObjectSourcesText.text = activeNodeData.sourcesText;
		audio.clip = audioClipFF;
		
		if(ViewerTextPanel != null)
		{
			ViewerTextPanel.ResetPosition();
		}
	}
	
	/// <summary>
	/// Opens the viewer for a node. It counts the view unless in demo mode, shows the symbol icon,
	/// and replaces the pivot content with a video or model. It then moves gestures from the map to
	/// the viewer, starts the name audio, and goes fullscreen when there is no fun fact.
	/// </summary>
	private void SetNode(Node node)
	{
		Destroy(currentTapMe);
		
		NodeData nodeData = node.mNodeData;
		
		if(!isTrackingDemo)
			PlayerPrefs.SetInt("ObjectsViewed", PlayerPrefs.GetInt("ObjectsViewed") + 1);
		
		PlayerPrefs.Save();

		activeNodeData = nodeData;
		
		foreach(GameObject go in ViewedObjectIcons)
		{
			go.SetActive(false);
		}
		
		foreach(GameObject go in viewerTitleBGSets)
		{
			go.SetActive(false);
		}
		
		// Ancient maps to 0, Modern to 1, Natural to 2, and every other symbol to 3. Both arrays
		// need four entries.
		int symbolIndex = nodeData.mSymbol == NodeData.Symbol.Ancient ? 0 : nodeData.mSymbol == NodeData.Symbol.Modern ? 1 : nodeData.mSymbol == NodeData.Symbol.Natural ? 2 : 3; 
		ViewedObjectIcons[symbolIndex].SetActive(true);
		viewerTitleBGSets[symbolIndex].SetActive(true);
		
		GameObject go_child = null;
		
		// Each child is detached before Destroy, because Destroy waits for the end of the frame.
		// Without the detach, childCount would never drop and the loop would not end.
		while( ViewedObjectModelPivot.childCount != 0 ) {
			go_child = ViewedObjectModelPivot.GetChild(0).gameObject;
			go_child.transform.parent = null;
			Destroy(go_child);
		}
		
		ViewedObjectModelPivot.rotation = ( node.mNodeData.isVideo ? Quaternion.identity : Quaternion.Euler(330, 0, 0) );
		
		isNodeVideo = node.mNodeData.isVideo;
		
		if(isNodeVideo)
		{
			go_child = (GameObject)Instantiate(VideoObjectTemplate);
			go_child.GetComponentInChildren<VideoHandler>().path = node.mNodeData.mVideoPath; 
			modelFingerAnimation.SetActive(false);
		}
		else
		{
			go_child = (GameObject)Instantiate(Resources.Load(node.mNodeData.mModelViewerPrefabName, typeof(GameObject)));
			if(!fingerAnimationShown)
				modelFingerAnimation.SetActive(true);
		}
		
		go_child.transform.parent = ViewedObjectModelPivot;
		go_child.transform.localPosition = Vector3.zero;
		go_child.transform.localRotation = Quaternion.identity;
		
		// In digital mode the map pan and zoom handlers are removed so drags act on the viewer.
		// CloseViewer adds them again.
		if(digitalModeActive)
		{
			FingerGestures.OnDragMove -= OnDrag;
			FingerGestures.OnPinchMove -= OnPinch;
			
			FingerGestures.OnDragEnd -= OnDragEnd;
			FingerGestures.OnPinchEnd -= OnPinchEnd;
		}
		
		if(!isNodeVideo) 
		{
			dragPinchNotification.SetActive(true);
			FingerGestures.OnDragMove += SpinViewerPreview;
			FingerGestures.OnDragBegin += StartFingerDrag;
			FingerGestures.OnDragEnd += EndFingerDrag;
			FingerGestures.OnPinchMove += PinchViewerPreview;
			FingerGestures.OnTap += TapViewerPreview;
			// Model prefabs need an ExtraMetaData component, which gives the height offset.
			go_child.transform.localPosition = Vector3.up * go_child.GetComponent<ExtraMetaData>().myPositionModifierY;
		}
		else
		{
			dragPinchNotification.SetActive(false);
		}

		Extensions.SetLayerRecursively( ViewedObjectModelPivot.gameObject, 10);
		
		nameAudioSource.clip = (AudioClip)Resources.Load(nodeData.nameAudio, typeof(AudioClip));
		nameAudioSource.Play();
		
		audioClipFF = (AudioClip)Resources.Load(nodeData.funFactAudio, typeof(AudioClip));
		
		Resources.UnloadUnusedAssets();
		
		TheViewer.SetActive(true);
		ExploreModeUI.SetActive(false);
		
		if(!isNodeVideo) {
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = true;
			modelIsRotating = true;
		} else {
			ViewedObjectModelPivot.gameObject.GetComponent<PlanetRotate>().enabled = false;
			modelIsRotating = false;
		}
		
		ViewedObjectName.text = nodeData.mDisplayName;
		
		// Only an empty string counts as no fun fact. A null funFact is not equal to the empty
		// string, so it still shows the button.
		bool hasFunFact = (activeNodeData.funFact != string.Empty);
		ViewerFullScreenButton.SetActive(hasFunFact);
		
		if(!hasFunFact)
			ToggleFullScreenOn();
		
		SetData();
		
		// Taps on the map are not handled while the viewer is open.
		FingerGestures.OnFingerUp -= TapMainHUD;
		tapTimerHack = Time.time;
	}
	
	/// <summary>
	/// Stops the fun fact first, so the name is not heard over it.
	/// </summary>
	void PlayNameAudio()
	{
		if(audio.isPlaying) audio.Stop();
		nameAudioSource.Stop();
		nameAudioSource.Play();
	}
	
	/// <summary>
	/// Swaps the same node between video and model and flips isNodeVideo at the end. Fullscreen is
	/// left first and restored after, so the layout is applied to the new content.
	/// </summary>
	private void ToggleViewerPrefab()
	{
		bool wasFullScreen = isFullscreen;
		
		if(wasFullScreen) { ToggleFullScreenOff(); }
		
		// Detached before Destroy, which waits for the end of the frame, so that the new content
		// is child 0 when fullscreen is restored.
		GameObject go_child = ViewedObjectModelPivot.GetChild(0).gameObject;
		go_child.transform.parent = null;
		Destroy(go_child);
		
		ViewedObjectModelPivot.localRotation = Quaternion.identity;
		
		if(!isNodeVideo)
		{
			go_child = (GameObject)Instantiate(VideoObjectTemplate);
			go_child.GetComponent<VideoHandler>().path = activeNodeData.mVideoPath;
			modelFingerAnimation.SetActive(false);
			FingerGestures.OnDragMove -= SpinViewerPreview;
			FingerGestures.OnDragBegin -= StartFingerDrag;
			FingerGestures.OnDragEnd -= EndFingerDrag;
			FingerGestures.OnPinchMove -= PinchViewerPreview;
		}
		else
		{
			go_child = (GameObject)Instantiate(Resources.Load(activeNodeData.mModelViewerPrefabName, typeof(GameObject)));
			if(!fingerAnimationShown)
				modelFingerAnimation.SetActive(true);
			FingerGestures.OnDragMove += SpinViewerPreview;
			FingerGestures.OnDragBegin += StartFingerDrag;
			FingerGestures.OnDragEnd += EndFingerDrag;
			FingerGestures.OnPinchMove += PinchViewerPreview;
		}
		
		go_child.transform.parent = ViewedObjectModelPivot;

		Extensions.SetLayerRecursively( ViewedObjectModelPivot.gameObject, 10);
		go_child.transform.localPosition = Vector3.zero;
		
		isNodeVideo = !isNodeVideo;

		if(wasFullScreen)
			ToggleFullScreenOn();
	}
	
	/// <summary>
	/// Plays the clip through NGUITools after the given delay.
	/// </summary>
	IEnumerator WaitAndPlay(float delay, AudioClip audio)
	{
		yield return new WaitForSeconds(delay);
		NGUITools.PlaySound(audio);
	}
	
	/// <summary>
	/// Undoes the SetNode subscriptions and brings back the map tap and, in digital mode, pan and
	/// zoom. The slider and nodeSelected are reset so the laser can select again.
	/// </summary>
	private void CloseViewer()
	{
		audio.Stop();
		
		isNodeVideo = false;
		
		FingerGestures.OnDragMove -= SpinViewerPreview;
		FingerGestures.OnDragBegin -= StartFingerDrag;
		FingerGestures.OnDragEnd -= EndFingerDrag;
		FingerGestures.OnPinchMove -= PinchViewerPreview;
		FingerGestures.OnTap -= TapViewerPreview;
		FingerGestures.OnFingerUp += TapMainHUD;
		
		if(digitalModeActive)
		{
			FingerGestures.OnDragMove += OnDrag;
			FingerGestures.OnPinchMove += OnPinch;
			
			FingerGestures.OnDragEnd += OnDragEnd;
			FingerGestures.OnPinchEnd += OnPinchEnd;
		}
		
		ToggleFullScreenOff();
		TheViewer.SetActive(false);
		ExploreModeUI.SetActive(true);
		
		selectionProgress.sliderValue = 0;
		nodeSelected = false;
		
		activeNodeData = null;
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Matches CloseViewer, except that the explore UI stays hidden and the dwell state and loaded
	/// assets are left as they are.
	/// </summary>
	private void CaveCloseViewer()
	{
		audio.Stop();
		
		isNodeVideo = false;
		
		FingerGestures.OnDragMove -= SpinViewerPreview;
		FingerGestures.OnDragBegin -= StartFingerDrag;
		FingerGestures.OnDragEnd -= EndFingerDrag;
		FingerGestures.OnPinchMove -= PinchViewerPreview;
		FingerGestures.OnTap -= TapViewerPreview;
		FingerGestures.OnFingerUp += TapMainHUD;
		
		if(digitalModeActive)
		{
			FingerGestures.OnDragMove += OnDrag;
			FingerGestures.OnPinchMove += OnPinch;
			
			FingerGestures.OnDragEnd += OnDragEnd;
			FingerGestures.OnPinchEnd += OnPinchEnd;
		}
		
		ToggleFullScreenOff();
		TheViewer.SetActive(false);
		
		activeNodeData = null;
	}
	
	/// <summary>
	/// Ignored when there is no UI camera, when the finger is over any collider the UI camera ray
	/// hits, or right after a gesture. Otherwise OnClick goes to the object hit under Camera.main.
	/// With lasers on, the next toggleLasers entry is shown: with three entries, index 2 wraps to
	/// 0.
	/// </summary>
	void TapMainHUD(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown)
	{
		if (UICamera.mainCamera == null || Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(_fingerPos), Mathf.Infinity) || cancelTap)
			return;
		else
		{
			RaycastHit rhit;
			if (!Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity) && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out rhit))
			{
				rhit.collider.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(!lasersOn)
			return;
		
		foreach(GameObject go in toggleLasers)
		{
			go.SetActive(false);
		}
		
		laserIndex++;
		
		if(laserIndex >= toggleLasers.Length)
			laserIndex = 0;
		
		toggleLasers[laserIndex].SetActive(true);
	}
	
	/// <summary>
	/// Start reads this value and hides the tip from then on.
	/// </summary>
	void DontShowTipAgain()
	{
		PlayerPrefs.SetInt("showTip", 1);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// FingerGestures events are static, so the handlers are removed before the scene changes.
	/// Otherwise they would keep pointing at this destroyed controller.
	/// </summary>
	void BackToMainMenu()
	{
		if(digitalModeActive)
		{
			FingerGestures.OnDragMove -= OnDrag;
			FingerGestures.OnPinchMove -= OnPinch;
			
			FingerGestures.OnDragEnd -= OnDragEnd;
			FingerGestures.OnPinchEnd -= OnPinchEnd;
		}
		
		FingerGestures.OnFingerUp -= TapMainHUD;
		Application.LoadLevel("mainQ");
	}
	
	/// <summary>
	/// Hides the beam and clears the dwell state and highlight. It then swaps the element sets and
	/// rebuilds the hint, which NewTapMe now takes from the non-laser prefab.
	/// </summary>
	void LaserOff()
	{
		lasersOn = false;
		laserBeam.SetActive(false);
		
		nodeNameUI.text = string.Empty;
		selectionProgress.sliderValue = 0;
		
		if(currentTopImage != null)
			currentTopImage.transform.GetChild(0).gameObject.SetActive(false);
		
		foreach(GameObject go in arLaserOnElements)
			go.SetActive(false);
		
		foreach(GameObject go in arLaserOffElements)
			go.SetActive(true);
		
		nodeNameUI.text = "Tap any wonder or icon!";
		
		ForceNewTapMe();
	}
	
	/// <summary>
	/// Swaps the element sets back and rebuilds the hint as the laser variant while in AR.
	/// </summary>
	void LaserOn()
	{
		lasersOn = true;
		laserBeam.SetActive(true);
		
		foreach(GameObject go in arLaserOnElements)
			go.SetActive(true);
		
		foreach(GameObject go in arLaserOffElements)
			go.SetActive(false);
		
		nodeNameUI.text = string.Empty;
		
		ForceNewTapMe();
	}
}
