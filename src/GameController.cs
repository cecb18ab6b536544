/*
 * Runs one game scene in which an airplane flies from node to node on a world map and the player
 * must pick the node it is heading for. In AR mode the player holds the AR camera's centre ray on
 * a node, and Vuforia image targets place the map. In digital mode the player taps, while drag and
 * pinch move a separate camera. Start reads the mode and the mission index from PlayerPrefs, sets
 * up the mission's visuals and picks the first destination; Update advances the flight only while
 * play is not blocked. A correct pick chooses the next destination at once, and GameOver shows the
 * result screen once and stores a star rating per mission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
	GameObject ARCamera;
	public GameObject DigitalCamera;
	public GameObject imageTargets;
	public GameObject pauseScreen;
	public GameObject introScreen;
	public GameObject monologueScreen;
	public GameObject foundDestinationScreen;
	public GameObject gameOverScreen;
	public GameObject gameOverScreenPicture;
	public Transform gameOverScreenSmallPicPos;
	GameObject currentGameOverIcon;
	public GameObject clickBlocker;
	public GameObject helpScreen;
	public GameObject catchOMeterScreen;
	
	//Labels
	public UILabel nodeNameUI;
	public UILabel attemptsGameOverLabel;
	public UILabel timeGameOverLabel;
	public GameObject[] starsRatingArray;
	public UILabel correctAnswerQuestionLabel;
	public UILabel correctAnswerLabel;
	public UILabel correctAnswerLocationLabel;

	//Islands
	public GameObject digitalMap;
	public GameObject digitalMap_Left;
	public GameObject digitalMap_Right;
	
	//Stolen Objects
	public GameObject[] stolenObjectLabels;
	public GameObject[] stolenObjectPreviews;
	
	//Recovered Object
	public GameObject[] recoveredObjectLabels;
	public GameObject[] recoveredObjectPreview;
	
	//Captured Photo Object
	public GameObject[] capturedPhotoObjects;
	
	/// <summary>
	/// Indexed by the mission number; the chosen node is where the first flight starts and is
	/// excluded from destination picks.
	/// </summary>
	public Node[] stolenObjectNodes;
	Node currentStolenNode;
	
	public GamePhone phoneObject;
	public GameObject tapMeHint;
	public GameObject tapMeDigital;
	public GameObject tapMeAR;
	/// <summary>
	/// Read only when the game is won, to choose the star rating; nothing in this class changes it.
	/// </summary>
	public int attemptsToCatch;

	public GameObject negativeFeedbackAnimation;
	public GameObject[] negativeFeedbackArray;

	public GameObject worldMapLogo;

	//MonologueScreen
	public UILabel openingMonologueText;
	
	public string[] monologueText;
	public GameObject[] monologuePictures;
	
	public GameObject[] toggleLasers;
	public GameObject laserBeam;
	public LayerMask mask;

	//sound
	public AudioClip answerGoodAudio;
	public AudioClip answerBadAudio;

	public string[] musicNames;
	public AudioSource bgMusicSource;

	public AudioClip airplaneSound;
	public AudioClip losingFuelSound;
	public AudioClip stampSound;


	/// <summary>
	/// Set in Awake so other scripts can reach the controller; if several exist, whichever Awake
	/// runs last wins.
	/// </summary>
	public static GameController instance = null;


	public UISlider planeProgressBar;
	public Node currentDestination;
	public Node[] allNodes;
	public Transform airplaneObject;
	/// <summary>
	/// Every destination picked in this game; RandomDestination avoids these so a node is normally
	/// not asked twice.
	/// </summary>
	List<Node> chosenNodes = new List<Node>();
	
	/// <summary>
	/// Image targets currently seen. An empty list shows the pause screen, stops the flight in AR
	/// mode, disables the laser and leaves the world holder where it was.
	/// </summary>
	public List<GameObject> knownTrackers = new List<GameObject>();
	
	bool isTrackingDemo = false;
	
	bool digitalModeActive = false;
	
	/// <summary>
	/// True while ResetCameraCoroutine runs; it blocks drag and pinch and keeps a second reset from
	/// starting.
	/// </summary>
	bool isResetting = false;
	
	Vector3 digitalCameraStartingPos;
	
	/// <summary>
	/// Seconds left in the current flight, counted down by FlightPath; totalFlightTime keeps the
	/// starting value so their ratio gives progress.
	/// </summary>
	float flightTimer = 0;
	float totalFlightTime = 0;
	
	GameObject currentLaserTarget;
	
	bool isFirstRound = true;
	
	/// <summary>
	/// Latch set when a node is selected by the laser, so holding the ray on a node calls
	/// SelectNode once instead of every frame; it clears only when the ray leaves the node.
	/// </summary>
	[HideInInspector]
	public bool nodeSelected = false;
	/// <summary>
	/// Node the laser was on in an earlier frame; comparing against it restarts the fill when the
	/// ray jumps to a different node.
	/// </summary>
	GameObject lastLaserTarget;
	
	float laserFillAmount = 0;
	
	public GameObject mainMapTracker;
	public Transform worldObjectHolder;
	
	int laserIndex = 0;
	
	[HideInInspector]
	public float progressionPercentage = 0;
	bool hasPlayedSoundThisFlight = false;
	Vector3 flightDirection;
	/// <summary>
	/// Plane local position from the previous FlightPath call, used to turn the plane toward its
	/// direction of travel.
	/// </summary>
	Vector3 cachePosition = Vector3.zero;
	public Node lastDestination;
	Node lastVisitedDestination;
	
	public GameObject correctAnswerZoomCamera;
	Vector3 correctAnswerZoomCameraStartPos;
	
	/// <summary>
	/// Counts every frame from scene start, including frames when overlays are open or trackers are
	/// lost.
	/// </summary>
	float totalGameTime = 0;
	bool gameIsOver = false;
	
	bool photoFullScreen = false;
	public GameObject photoBlackBackground;
	public Transform photoBlackBackgroundScaled;
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		//Get the AR camera from the Vuforia behaviour
		ARCamera = FindObjectOfType<Vuforia.VuforiaBehaviour>().PrimaryCamera.gameObject;
		// Nodes must be collected before DigitalOrAR, which strips their renderers in digital
		// mode, and before StartNewGame, which picks destinations from this array.
		allNodes = FindObjectsOfType(typeof(Node)) as Node[];
		
		// Static event subscription; every scene-exit method removes it again before loading
		// another level.
		FingerGestures.OnTap += OnTap;
		
		DigitalOrAR();
		
		StartNewGame();
		
		correctAnswerZoomCameraStartPos = correctAnswerZoomCamera.transform.localPosition;
		
		// If continuous autofocus cannot be set, CameraFocus is polled every 2 seconds, starting
		// after 1 second.
		if(!Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO))
			InvokeRepeating("CameraFocus", 1f, 2f);
	}
	
	/// <summary>
	/// Triggers an autofocus only while no tracker is seen; once a target is tracked, the polling
	/// does nothing.
	/// </summary>
	void CameraFocus()
	{
		if(knownTrackers.Count < 1)
			Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
	}
	
	void DigitalOrAR()
	{	
		// Any non-zero stored value selects digital mode; a missing key counts as AR mode.
		digitalModeActive = PlayerPrefs.GetInt("StartDigitalMode", 0) != 0;
		if(digitalModeActive)
		{
			//Clean up for digital mode

			//Remove the node renderers
			foreach(Node node in allNodes)
			{
				Destroy(node.gameObject.renderer);
			}
			
			//Remove the AR Map and adjust camera
			Destroy(digitalMap);
			
			digitalMap_Left.SetActive(true);
			digitalMap_Right.SetActive(true);
			digitalMap_Left.renderer.material.mainTexture = Resources.Load("DigitalMap_Left") as Texture;
			digitalMap_Right.renderer.material.mainTexture = Resources.Load("DigitalMap_Right") as Texture;
			
			//Deactivate laser pointer
			laserBeam.SetActive(false);
			
			//Change Cameras
			DigitalCamera.SetActive(true);
			ARCamera.SetActive(false);
			
			//Remove Image Targets
			imageTargets.SetActive(false);
			
			//Remove Pause Screen
			pauseScreen.SetActive(false);
			tapMeAR.SetActive(false);
			tapMeDigital.SetActive(true);
			
			// Recorded here because ResetCamera moves the digital camera back to this spot at
			// every new destination.
			digitalCameraStartingPos = DigitalCamera.transform.position;
			
			worldMapLogo.SetActive(false);
			
			//Add Gestures
			FingerGestures.OnDragMove += OnDrag;
			// Drag and pinch are subscribed only in digital mode, which is why every exit method
			// unsubscribes them under the same flag.
			FingerGestures.OnPinchMove += OnPinch;
		}
		else
		{
			Destroy(digitalMap_Left);
			Destroy(digitalMap_Right);
			
			DigitalCamera.SetActive(false);
			ARCamera.SetActive(true);
			ARCamera.camera.enabled = true;
			
			imageTargets.SetActive(true);
			
			worldMapLogo.SetActive(true);
			
			tapMeAR.SetActive(true);
			tapMeDigital.SetActive(false);
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	void ResetCamera()
	{
		// Ignored while a reset is running, so two reset coroutines never run on the camera at
		// once.
		if(isResetting)
			return;
		
		StartCoroutine("ResetCameraCoroutine");
	}
	
	IEnumerator ResetCameraCoroutine()
	{
		isResetting = true;
		
		iTween.MoveTo(DigitalCamera, digitalCameraStartingPos, 0.5f);
		
		float cachedTime = Time.time;
		
		float currentFOV = DigitalCamera.camera.fieldOfView;
		
		// Field of view is eased back to 60 over 0.5 s while iTween moves the position over the
		// same time. Mathf.Lerp clamps its factor, so after 0.5 s the value is exactly 60, and the
		// snap at 59.5 ends the loop slightly earlier. Starting from 60, the loop is skipped.
		while(DigitalCamera.camera.fieldOfView != 60)
		{
			DigitalCamera.camera.fieldOfView = Mathf.Lerp(currentFOV, 60, (Time.time - cachedTime) / 0.5f);
			
			if(DigitalCamera.camera.fieldOfView >= 59.5f)
				DigitalCamera.camera.fieldOfView = 60;
			
			yield return null;
		}
		
		isResetting = false;
	}
	
	void OnDrag(Vector2 _fingerPos, Vector2 _delta)
	{
		//Prevents the user from moving if a prompt is active
		if(isResetting)
			return;
		if(introScreen.activeSelf || pauseScreen.activeSelf || foundDestinationScreen.activeSelf || gameOverScreen.activeSelf || phoneObject.phoneIsUp || helpScreen.activeSelf || catchOMeterScreen.activeSelf)
		{
			return;
		}
		
		// Screen drag maps onto the map plane with both axes reversed, scaled by frame time and
		// zoom: a delta of (10, -5) at 0.02 s per frame and a 30 degree field of view moves the
		// camera by (-0.1, 0, 0.05).
		Vector3 camPos = new Vector3(-_delta.x, 0, -_delta.y);
		camPos *= Time.deltaTime * (DigitalCamera.camera.fieldOfView / 60);
		DigitalCamera.transform.position += camPos;
		
		//Locking it from going off too far
		if(DigitalCamera.transform.position.x > 15)
			DigitalCamera.transform.position = DigitalCamera.transform.position.WithX(15);
		// With the check above this keeps x within -15 to 15; the next two keep z within -10 to
		// 10.
		if(DigitalCamera.transform.position.x < -15)
			DigitalCamera.transform.position = DigitalCamera.transform.position.WithX(-15);
		if(DigitalCamera.transform.position.z > 10)
			DigitalCamera.transform.position = DigitalCamera.transform.position.WithZ(10);
		if(DigitalCamera.transform.position.z < -10)
			DigitalCamera.transform.position = DigitalCamera.transform.position.WithZ(-10);
	}
	
	void OnPinch(Vector2 _finger1, Vector2 _finger2, float _delta)
	{
		//Prevents the user from moving if a prompt is active
		if(isResetting)
			return;
		if(introScreen.activeSelf || pauseScreen.activeSelf || foundDestinationScreen.activeSelf || gameOverScreen.activeSelf || phoneObject.phoneIsUp || helpScreen.activeSelf || catchOMeterScreen.activeSelf)
		{
			return;
		}
		
		// A pinch delta of 50 at 0.02 s per frame lowers the field of view by 2 degrees; the
		// result is clamped to 10 through 60, and 60 is also what ResetCamera returns to.
		DigitalCamera.camera.fieldOfView += -_delta * Time.deltaTime * 2f;
		if(DigitalCamera.camera.fieldOfView > 60)
			DigitalCamera.camera.fieldOfView = 60;
		if(DigitalCamera.camera.fieldOfView < 10)
			DigitalCamera.camera.fieldOfView = 10;
	}
	
	void StartLevelOver()
	{
		if(digitalModeActive)
		{
			FingerGestures.OnDragMove -= OnDrag;
			FingerGestures.OnPinchMove -= OnPinch;
		}
		
		// FingerGestures events are static, so handlers left attached would still point at this
		// controller after the level is replaced; each exit method removes them first.
		FingerGestures.OnTap -= OnTap;
		clickBlocker.SetActive(true);
		Application.LoadLevel("GameMode");
	}
	
	void BackToMainMenu()
	{
		if(digitalModeActive)
		{
			FingerGestures.OnDragMove -= OnDrag;
			FingerGestures.OnPinchMove -= OnPinch;
		}
		
		FingerGestures.OnTap -= OnTap;
		
		PlayerPrefs.SetInt("NextJournalMission", 0);
		PlayerPrefs.Save();
		
		Application.LoadLevel("mainQ");
	}
	
	void BackToGameSelect()
	{
		if(digitalModeActive)
		{
			FingerGestures.OnDragMove -= OnDrag;
			FingerGestures.OnPinchMove -= OnPinch;
		}
		
		FingerGestures.OnTap -= OnTap;
		clickBlocker.SetActive(true);
		
		// Stores the mission after the one just played, e.g. GameMission 2 gives 3; the main-menu
		// path stores 0 instead.
		PlayerPrefs.SetInt("NextJournalMission", PlayerPrefs.GetInt("GameMission", 0) + 1);
		PlayerPrefs.Save();
		
		Application.LoadLevel("GameLevelSelect");
	}
	
	void Update()
	{
		// The flight advances only while no found, intro, help or catch-o-meter screen is open and
		// the phone is down; in AR mode it also needs at least one visible tracker, the same
		// condition that hides the pause screen.
		if(knownTrackers.Count > 0 && !foundDestinationScreen.activeSelf && !phoneObject.phoneIsUp && !introScreen.activeSelf && !helpScreen.activeSelf && !catchOMeterScreen.activeSelf)
				FlightPath();
		if(digitalModeActive && !foundDestinationScreen.activeSelf && !phoneObject.phoneIsUp && !introScreen.activeSelf && !helpScreen.activeSelf && !catchOMeterScreen.activeSelf)
			FlightPath();
		
		totalGameTime += Time.deltaTime;
		
		if(!digitalModeActive)
			ManageLaserPointer();
	}
	
	void LateUpdate()
	{
		// Runs after every Update of the frame, so the world holder is placed once per frame.
		AverageWorldPosition();
	}
	
	void LaserDot(RaycastHit _rInfo)
	{
		// Points the beam at the hit and stretches its local Z to the hit distance: a hit 3.2
		// units away gives a scale of (1, 1, 3.2).
		if(laserBeam.activeSelf)
			laserBeam.transform.LookAt(_rInfo.point, ARCamera.transform.up);
		if(laserBeam.activeSelf)
			laserBeam.transform.localScale = Vector3.one.WithZ(_rInfo.distance);
	}
	
	void ManageLaserPointer()
	{
		// Without a visible target only the dwell progress is dropped; nodeSelected and the name
		// label keep their last values.
		if(knownTrackers.Count < 1)
		{
			laserFillAmount = 0;
			return;
		}
		
		RaycastHit rInfo;
		Ray rayo = new Ray(ARCamera.transform.position, ARCamera.transform.forward);
		// The ray starts at the centre of the AR camera view, reaches 100 units and only tests the
		// layers in mask.
		if (Physics.Raycast(rayo, out rInfo, 100f, mask))
		{
			LaserDot(rInfo);
			
			// Looking at the tap hint shown near the end of a flight selects the destination at
			// once, without dwell.
			if(rInfo.collider.gameObject == tapMeHint && !nodeSelected)
			{
				nodeSelected = true;
				SelectNode(currentDestination);
				return;
			}
			
			if(rInfo.collider.CompareTag("Node"))
			{
				currentLaserTarget = rInfo.collider.gameObject;
				if(currentLaserTarget != lastLaserTarget)
					laserFillAmount = 0;
				
				lastLaserTarget = currentLaserTarget;
				//Name Label:
				nodeNameUI.text = currentLaserTarget.GetComponent<Node>().mNodeData.mDisplayName;
				// Fills at 1 per second, so a node is selected after about one second of steady
				// aim.
				laserFillAmount += 1 * Time.deltaTime;
				if(laserFillAmount >= 1)
				{
					// Already selected through this dwell; nothing more happens until the ray
					// leaves.
					if(nodeSelected)
					{
						return;
					}
					nodeSelected = true;
					SelectNode(currentLaserTarget.GetComponent<Node>());
				}
			}
			else
			{
				if(lastLaserTarget != null)
				{
					// A hit within 0.5 units of the last node still counts and fills three times
					// faster, about a third of a second from empty; farther away, everything is
					// reset.
					if(Vector3.Distance(lastLaserTarget.transform.position, rInfo.point) < 0.5f)
					{
						laserFillAmount += 3 * Time.deltaTime;
						nodeNameUI.text = currentLaserTarget.GetComponent<Node>().mNodeData.mDisplayName;
						if(laserFillAmount >= 1)
						{
							if(nodeSelected)
							{
								return;
							}
							nodeSelected = true;
							SelectNode(currentLaserTarget.GetComponent<Node>());
						}
						
					}
					else
					{
						nodeNameUI.text = string.Empty;
						laserFillAmount = 0;
						nodeSelected = false;
					}
				}
			}
		}
		else
		{
			nodeNameUI.text = string.Empty;
			laserFillAmount = 0;
			nodeSelected = false;
		}
	}
	
	void AverageWorldPosition()
	{
		if(knownTrackers.Count < 1)
		{
			return;
		}
		
		//set main map if it is known, ignoring all other theses
		if(knownTrackers.Contains(mainMapTracker))
		{
			// The main map tracker alone fixes the world pose; the other pieces are ignored while
			// it is seen.
			worldObjectHolder.position = mainMapTracker.transform.position;
			worldObjectHolder.rotation = mainMapTracker.transform.rotation;
			return;
		}
		
		MapPieceTrackableEventHandler trackHandler = knownTrackers[0].GetComponent<MapPieceTrackableEventHandler>();
		// Each piece stores the pose it had relative to the world at start. Rotating the negated
		// start offset by the change in rotation and adding the current position gives where the
		// world origin must be for that piece to line up.
		Quaternion rotationDifference = knownTrackers[0].transform.rotation * Quaternion.Inverse(trackHandler.startRotation);
		Vector3 positionReference = rotationDifference * -trackHandler.startPosition + knownTrackers[0].transform.position;
		Quaternion rotationTemp = rotationDifference;
		Vector3 positionTemp = positionReference;
		
		// Pieces are blended pairwise at 0.5, so later pieces weigh more: the first piece enters
		// twice, two pieces give an even average, and three pieces A, B, C give A/4 + B/4 + C/2.
		foreach(GameObject obj in knownTrackers)
		{
			rotationDifference = obj.transform.rotation * Quaternion.Inverse(obj.GetComponent<MapPieceTrackableEventHandler>().startRotation);
			positionReference = rotationDifference * -obj.GetComponent<MapPieceTrackableEventHandler>().startPosition + obj.transform.position;
			
			positionTemp = Vector3.Lerp(positionTemp, positionReference, 0.5f);
			rotationTemp = Quaternion.Slerp(rotationTemp, rotationDifference, 0.5f);
		}
		
		worldObjectHolder.position = positionTemp;
		worldObjectHolder.rotation = rotationTemp;
	}
	
	void OnTap(Vector2 _fingerPos)
	{
		// Returns early when there is no UI camera or when a ray from the UI camera through the
		// tap hits any collider, treating such taps as interface taps.
		Debug.LogWarning("CLICK");
		//Check if tap has hit any UI element.
		if(UICamera.mainCamera == null || Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(_fingerPos), Mathf.Infinity))
		{
			return;
		}
		
		RaycastHit rInfo;
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out rInfo))
		{
			// A world hit on the tap hint selects the destination directly; any other collider
			// gets an OnClick message, which it may ignore.
			if(rInfo.collider.gameObject == tapMeHint)
			{
				SelectNode(currentDestination);
				return;
			}
			rInfo.collider.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			// A tap that hits nothing shows the next laser in toggleLasers and hides the rest;
			// with three entries the index runs 1, 2, 0, 1, since it starts at 0 and is
			// incremented before use.
			foreach(GameObject lObject in toggleLasers)
			{
				lObject.SetActive(false);
			}
			
			laserIndex++;
			if(laserIndex >= toggleLasers.Length)
			{
				laserIndex = 0;
			}
			
			toggleLasers[laserIndex].SetActive(true);
		}
	}
	
	void FlightPath()
	{
		flightTimer -= Time.deltaTime;
		
		// Progress runs from 0 to 1 as the timer falls: 15 s left of 20 gives 0.25. The timer is
		// not clamped, so progress keeps rising past 1 after arrival.
		progressionPercentage = 1 - (flightTimer / totalFlightTime);
		
		// The rotation faces from the previous frame's position, so this must run before
		// cachePosition is overwritten; a plane that has not moved keeps its rotation.
		if(airplaneObject.transform.localPosition != cachePosition)
			airplaneObject.transform.rotation = Quaternion.LookRotation(airplaneObject.transform.localPosition - cachePosition);
		cachePosition = airplaneObject.transform.localPosition;
		
		// Past 1 the plane stays at its last trail point and the trail stops updating.
		if(progressionPercentage < 1)
		{
			airplaneObject.transform.localPosition = PlaneTrail.PointAtTime(progressionPercentage);	
			
			PlaneTrail.UpdateTrailWithTime(progressionPercentage);
		}
		
		// The flight sound plays once in the first tenth of a flight; the flag is rearmed when the
		// tap hint appears.
		if(progressionPercentage < 0.1f && !hasPlayedSoundThisFlight)
		{
			hasPlayedSoundThisFlight = true;
			NGUITools.PlaySound(airplaneSound);
		}
			
		// The tap hint is hidden for the first fifth of a flight and placed on the destination
		// from 0.99 on; between those it keeps its state.
		if(progressionPercentage < 0.2f)
		{
			if(tapMeHint.activeSelf)
				tapMeHint.SetActive(false);
		}
		else if(progressionPercentage >= 0.99f)
		{
			if(!tapMeHint.activeSelf)
			{
				tapMeHint.SetActive(true);	
				tapMeHint.transform.localPosition = currentDestination.transform.localPosition;
				hasPlayedSoundThisFlight = false;
			}
		}
	}
	
	void StartNewGame()
	{
		// The mission index picks entries from every per-mission array below, so each must have an
		// entry at that index or the lookup throws.
		int gameNumber = PlayerPrefs.GetInt("GameMission", 0);
		
		//Start up background music
		bgMusicSource.clip = Resources.Load(musicNames[gameNumber], typeof(AudioClip)) as AudioClip;
		bgMusicSource.Play();
		
		//Set Monologue Text name
		openingMonologueText.text = monologueText[gameNumber];
		
		//Disable All Pictures of stolen Objects
		foreach(GameObject tObject in monologuePictures)
		{
			tObject.SetActive(false);
		}
		
		//Set Correct Picture of stolen Object
		monologuePictures[gameNumber].SetActive(true);
		
		//Disable All other Stolen Object Labels
		foreach(GameObject tObject in stolenObjectLabels)
		{
			tObject.SetActive(false);
		}
		
		//Disable All previews of stolen Objects
		foreach(GameObject tObject in stolenObjectPreviews)
		{
			tObject.SetActive(false);
		}
		
		//Disable All Recovered Object Labels
		foreach(GameObject tObject in recoveredObjectLabels)
		{
			tObject.SetActive(false);
		}
		
		//Disable All previews of recovered Objects
		foreach(GameObject tObject in recoveredObjectPreview)
		{
			tObject.SetActive(false);
		}
		
		foreach(GameObject tObject in capturedPhotoObjects)
		{
			tObject.SetActive(false);
		}
		
		//Set Active Label depending on mission
		stolenObjectLabels[gameNumber].SetActive(true);
		
		//Set Active Label depending on mission
		stolenObjectPreviews[gameNumber].SetActive(true);
		
		//Set Active Label depending on mission
		recoveredObjectLabels[gameNumber].SetActive(true);
		
		//Set Active Label depending on mission
		recoveredObjectPreview[gameNumber].SetActive(true);
		
		//Captured Photo Objects
		capturedPhotoObjects[gameNumber].SetActive(true);
		
		//Set stolen object position
		currentStolenNode = stolenObjectNodes[gameNumber];
		
		//Set AirPlane to last stolen node
		lastDestination = currentStolenNode;
		
		//Deactivate Game over screen
		gameOverScreen.SetActive(false);
		
		//Start opening screen
		introScreen.SetActive(true);
		
		//Pick New destination
		RandomDestination();
	}
	
	void StartTimer()
	{
		phoneObject.PhoneOn();
	}
	
	/// <summary>
	/// Before choosing, the plane is put on lastDestination. On the first round that is the
	/// stolen-object node set by StartNewGame; later rounds replace it with the previous
	/// destination, after the teleport.
	/// </summary>
	void RandomDestination()
	{
		//Teleport airplane to last destination
		airplaneObject.transform.position = lastDestination.transform.position;
		
		//Reset last destination when in new round
		if(!isFirstRound)
			lastDestination = currentDestination;
		
		// Retries while the pick is the start node, the stolen-object node or an earlier
		// destination; after 11 retries the last pick is kept even if it repeats, so running out
		// of fresh nodes cannot hang the game.
		currentDestination = allNodes[UnityEngine.Random.Range(0, allNodes.Length)];
		int breakLoop = 0;
		while(currentDestination == lastDestination || currentDestination == currentStolenNode || chosenNodes.Contains(currentDestination))
		{
			currentDestination = allNodes[UnityEngine.Random.Range(0, allNodes.Length)];
			breakLoop++;
			
			//Exit while loop to avoid crashing
			if(breakLoop > 10)
				break;
		}
		
		//Adds node to list
		if(!chosenNodes.Contains(currentDestination))
			chosenNodes.Add(currentDestination);
		
		//Sets flight timer
		flightTimer = Vector3.Distance(lastDestination.transform.position, currentDestination.transform.position);
		// Flight time is twice the distance, with a floor of 5 before doubling: 3 units gives 10
		// seconds and 8 units gives 16.
		if(flightTimer < 5)
			flightTimer = 5;
		flightTimer *= 2;
		totalFlightTime = flightTimer;
		flightDirection = (currentDestination.transform.localPosition - lastDestination.transform.localPosition).normalized;
		
		// Loads the destination's question audio into this object's AudioSource before the phone
		// receives the new clue.
		SetNode(currentDestination);
		
		phoneObject.NewClue(currentDestination);
		
		isFirstRound = false;
		
		ResetCamera();
	}
	
	public void SetNode(Node node)
	{
		// The clip replaces the previous one; PlayHintAudio and ReadFunFact play whatever was
		// loaded last.
		audio.clip = Resources.Load(node.mNodeData.questionAudio, typeof(AudioClip)) as AudioClip;
		
		Resources.UnloadUnusedAssets();
	}
	
	public void SelectNode (Node node)
	{
		Debug.LogWarning("SELECTNODE: " + node.mNodeData.mName);
		// Only the current destination counts as correct; the tap hint and the laser dwell both
		// end up here.
		if (node == currentDestination)
		{
			NGUITools.PlaySound(answerGoodAudio);
			tapMeHint.SetActive(false);
			foundDestinationScreen.SetActive(true);

			correctAnswerQuestionLabel.text = node.mNodeData.funFact;
			correctAnswerLabel.text = node.mNodeData.mDisplayName;
			correctAnswerLocationLabel.text = ReturnNodesLocationAsString(node);
			
			StartCoroutine(CorrectZoomLocation(node.gameObject.transform));
			
			// The found screen is filled from this node before RandomDestination replaces
			// currentDestination and restarts the flight timer.
			RandomDestination();
		}
		else
		{
			// In digital mode a wrong pick removes a quarter of the total flight time. With 20 s
			// total, 8 s left becomes 3, and 4 s left becomes 0.01, which is progress 0.9995, so
			// the tap hint appears.
			if(flightTimer > 0 && digitalModeActive)
			{
				NGUITools.PlaySound(losingFuelSound);
				if(flightTimer - (totalFlightTime * 0.25f) >= 0)
					flightTimer -= totalFlightTime * 0.25f;
				else
					flightTimer = 0.01f;
			}
				
			// Stopping first makes a repeated wrong pick restart the animation from the beginning.
			negativeFeedbackAnimation.animation.Stop();
			negativeFeedbackAnimation.animation.Play();
			foreach(GameObject g in negativeFeedbackArray)
			{
				g.SetActive(false);
			}
			negativeFeedbackArray[UnityEngine.Random.Range(0, negativeFeedbackArray.Length)].SetActive(true);
			NGUITools.PlaySound(answerBadAudio);
		}
	}
	
	IEnumerator CorrectZoomLocation(Transform _node)
	{
		correctAnswerZoomCamera.SetActive(true);
		correctAnswerZoomCamera.transform.localPosition = correctAnswerZoomCameraStartPos;
		// The zoom camera restarts from its recorded position, waits a second, slides over the
		// node at its current height, then after another second drops to a local height of 5.
		yield return new WaitForSeconds(1);
		iTween.MoveTo(correctAnswerZoomCamera, iTween.Hash("position", _node.localPosition.WithY(correctAnswerZoomCamera.transform.localPosition.y), "time", 1, "isLocal", true));
		yield return new WaitForSeconds(1);
		iTween.MoveTo(correctAnswerZoomCamera, iTween.Hash("position", _node.localPosition.WithY(5), "time", 1, "isLocal", true));
	}
	
	string ReturnNodesLocationAsString(Node _node)
	{
		// Any value not matched by the earlier branches reads as Southern Ocean.
		if(_node.mNodeData.mLocation == NodeData.Location.Africa)
			return "Africa";
		else if(_node.mNodeData.mLocation == NodeData.Location.Antarctica)
			return "Antarctica";
		else if(_node.mNodeData.mLocation == NodeData.Location.ArcticOcean)
			return "Arctic Ocean";
		else if(_node.mNodeData.mLocation == NodeData.Location.Asia)
			return "Asia";
		else if(_node.mNodeData.mLocation == NodeData.Location.AtlanticOcean)
			return "Atlantic Ocean";
		else if(_node.mNodeData.mLocation == NodeData.Location.Australia)
			return "Australia";
		else if(_node.mNodeData.mLocation == NodeData.Location.Europe)
			return "Europe";
		else if(_node.mNodeData.mLocation == NodeData.Location.IndianOcean)
			return "Indian Ocean";
		else if(_node.mNodeData.mLocation == NodeData.Location.NorthAmerica)
			return "North America";
		else if(_node.mNodeData.mLocation == NodeData.Location.PacificOceanEast)
			return "East Pacific Ocean";
		else if(_node.mNodeData.mLocation == NodeData.Location.PacificOceanWest)
			return "West Pacific Ocean";
		else if(_node.mNodeData.mLocation == NodeData.Location.SouthAmerica)
			return "South America";
		else
			return "Southern Ocean";
	}
	
	public void PlayHintAudio()
	{
		// Background music is ducked to 0.1 while the clue audio plays and restored to 0.25 by
		// MusicVolumeAfterFunFact when it finishes.
		bgMusicSource.volume = 0.1f;
		audio.Play();
		StartCoroutine(MusicVolumeAfterFunFact());
	}
	public void StopHintAudio()
	{
		bgMusicSource.volume = 0.25f;
		audio.Stop();
	}
	
	public void GameOver(bool _wonGame)
	{
		if(gameIsOver)
			return;
		
		gameIsOver = true;
		StartCoroutine(GameOverEnumerator(_wonGame));
	}
	
	IEnumerator GameOverEnumerator(bool _wonGame)
	{
		// A lost game only sets the latch in GameOver; nothing is shown.
		if(_wonGame)
		{
			gameOverScreen.SetActive(true);
			
			// The photo starts at 2.5 times size in the centre and, after a second, shrinks into
			// the small slot over half a second.
			gameOverScreenPicture.transform.localScale = Vector3.one * 2.5f;
			gameOverScreenPicture.transform.localPosition = Vector3.zero;
			
			yield return new WaitForSeconds(1);
			
			iTween.MoveTo(gameOverScreenPicture, iTween.Hash("position", gameOverScreenSmallPicPos.localPosition, "time", 0.5f, "isLocal", true));
			iTween.ScaleTo(gameOverScreenPicture, iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
			
			yield return new WaitForSeconds(1);
			
			NGUITools.PlaySound(stampSound);
			
			attemptsGameOverLabel.text = attemptsToCatch.ToString();
			yield return new WaitForSeconds(0.5f);
			
			// Elapsed time shown as minutes and seconds: 125.7 s shows 02:05.
			int seconds = Mathf.FloorToInt(totalGameTime % 60);
			int minutes = Mathf.FloorToInt(totalGameTime / 60);
			timeGameOverLabel.text = string.Format("{0:00}:{1:00}", minutes, seconds);
			NGUITools.PlaySound(stampSound);
			yield return new WaitForSeconds(0.5f);
			
			// Ratings are stored per mission under a key such as Mission2Rating and are only ever
			// raised.
			int oldScore = PlayerPrefs.GetInt("Mission" + PlayerPrefs.GetInt("GameMission", 0) + "Rating", 0);
			// Zero attempts earns three stars, one or two earns two, three or four earns one, and
			// five or more earns none, leaving the stored rating untouched.
			if(attemptsToCatch < 1)
			{
				iTween.ScaleTo(starsRatingArray[0], iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
				if(oldScore < 3)
					PlayerPrefs.SetInt("Mission" + PlayerPrefs.GetInt("GameMission", 0) + "Rating", 3);
				NGUITools.PlaySound(stampSound);
			}
			else if(attemptsToCatch < 3)
			{
				iTween.ScaleTo(starsRatingArray[1], iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
				if(oldScore < 2)
					PlayerPrefs.SetInt("Mission" + PlayerPrefs.GetInt("GameMission", 0) + "Rating", 2);
				NGUITools.PlaySound(stampSound);
			}
			else if(attemptsToCatch < 5)
			{
				iTween.ScaleTo(starsRatingArray[2], iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
				if(oldScore < 1)
					PlayerPrefs.SetInt("Mission" + PlayerPrefs.GetInt("GameMission", 0) + "Rating", 1);
				NGUITools.PlaySound(stampSound);
			}
			
			PlayerPrefs.Save();
		}
		yield break;
	}
	
	void ReadFunFact()
	{
		if(audio.isPlaying)
		{
			audio.Stop();
			bgMusicSource.volume = 0.25f;
		}
		else
		{
			audio.Play();
			bgMusicSource.volume = 0.1f;
			StartCoroutine(MusicVolumeAfterFunFact());
		}
	}
	
	IEnumerator MusicVolumeAfterFunFact()
	{
		// Polls each frame until the clip ends; stopping the clip early also ends the loop.
		while(audio.isPlaying)
			yield return null;
		bgMusicSource.volume = 0.25f;
	}
	
	void PhotoFullScreenToggle()
	{
		// Running tweens are stopped first so a toggle in mid-animation starts from a fixed state;
		// the photo and background snap to the starting pose and then animate to the other one.
		iTween.Stop(gameOverScreenPicture);
		if(photoFullScreen)
		{
			photoBlackBackground.transform.localScale = Vector3.one;
			
			gameOverScreenPicture.transform.localScale = Vector3.one * 2.5f;
			gameOverScreenPicture.transform.localPosition = Vector3.zero;
			iTween.MoveTo(gameOverScreenPicture, iTween.Hash("position", gameOverScreenSmallPicPos.localPosition, "time", 0.5f, "isLocal", true));
			iTween.ScaleTo(gameOverScreenPicture, iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
			iTween.ScaleTo(photoBlackBackground, iTween.Hash("scale", photoBlackBackgroundScaled.localScale, "time", 0.5f, "isLocal", true));
		}
		else
		{
			photoBlackBackground.transform.localScale = photoBlackBackgroundScaled.localScale;
			
			gameOverScreenPicture.transform.localScale = Vector3.one;
			gameOverScreenPicture.transform.localPosition = gameOverScreenSmallPicPos.localPosition;
			iTween.MoveTo(gameOverScreenPicture, iTween.Hash("position", Vector3.zero, "time", 0.5f, "isLocal", true));
			iTween.ScaleTo(gameOverScreenPicture, iTween.Hash("scale", Vector3.one * 2.5f, "time", 0.5f, "isLocal", true));
			iTween.ScaleTo(photoBlackBackground, iTween.Hash("scale", Vector3.one, "time", 0.5f, "isLocal", true));
		}
		
		photoFullScreen = !photoFullScreen;
	}
	
	/// <summary>
	/// Tracker found. ADD IT TO THE LIST
	/// </summary>
	/// <param name='foundTracker'>
	/// Found tracker.
	/// </param>
	public void TrackerFound(GameObject foundTracker)
	{
		// Duplicate notifications are ignored, and the pause screen is rechecked only when a
		// tracker is new.
		if(!knownTrackers.Contains(foundTracker))
		{
			knownTrackers.Add(foundTracker);

			CheckPaused();

		}
	}
	
	public void TrackerLost(GameObject lostTracker)
	{
		if(knownTrackers.Contains(lostTracker))
		{
			knownTrackers.Remove(lostTracker);
		}

		CheckPaused();
	}
	
	public void CheckPaused()
	{
		// The pause screen shows exactly while no tracker is known.
		if(knownTrackers.Count < 1)
		{
			if(pauseScreen != null) pauseScreen.SetActive(true);
		}
		else
		{
			if(pauseScreen != null) pauseScreen.SetActive(false);
		}
	}
	
	/// <summary>
	/// Demo sheets join the tracker list and update the pause screen.
	/// </summary>
	public void TrackingDemoSheetFound(GameObject foundTracker)
	{
		// Unlike TrackerFound, this rechecks the pause screen even for a sheet already in the
		// list.
		isTrackingDemo = true;
		if(!knownTrackers.Contains(foundTracker))
		{
			knownTrackers.Add(foundTracker);
		}
		CheckPaused();
	}
	
	public void TrackingDemoSheetLost(GameObject lostTracker)
	{
		TrackerLost(lostTracker);
	}
}
