/*
 * Bridges Vuforia tracking events for a map piece to whichever game controller is present. Start
 * registers this component with the TrackableBehaviour on the same object. Each tracking state
 * change, or a forceOn/forceOff flag set from outside, becomes a found or lost call. Both calls go
 * to GameController.instance if it exists, otherwise to MainController's static handlers.
 * isDemoTracker selects a separate demo-sheet path.
 */
using UnityEngine;

public class MapPieceTrackableEventHandler : MonoBehaviour, Vuforia.ITrackableEventHandler {
	
	private Vuforia.TrackableBehaviour mTrackableBehaviour;
	public bool forceOn, forceOff, isTracking, isDemoTracker;
	public Vector3 startPosition;
	public Quaternion startRotation;
	
	
	/// <summary>
	/// The pose captured here is restored on every loss, so a lost piece snaps back to where it sat
	/// when it was created.
	/// </summary>
	void Awake() {
		startPosition = transform.position;
		startRotation = transform.rotation;
	}
	
	void Start() {
		mTrackableBehaviour = GetComponent<Vuforia.TrackableBehaviour>();
		if (mTrackableBehaviour) {
			mTrackableBehaviour.RegisterTrackableEventHandler(this);
		}
	}
	
	/// <summary>
	/// The force flags clear themselves after one use, so setting one in the inspector acts as a
	/// single found or lost event.
	/// </summary>
	void Update() {
		if (forceOn) {
			OnTrackingFound();
			forceOn = false;
		}
		if (forceOff) {
			OnTrackingLost();
			forceOff = false;
		}
	}
	
	public void OnTrackableStateChanged(
		Vuforia.TrackableBehaviour.Status previousStatus,
		Vuforia.TrackableBehaviour.Status newStatus)
	{
		// Any status other than DETECTED or TRACKED counts as lost.
		if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED ||
		    newStatus == Vuforia.TrackableBehaviour.Status.TRACKED) 
		{
			OnTrackingFound();
		} else {
			OnTrackingLost();
		}
	}
	
	private void OnTrackingFound() {
		isTracking = true;
		
		if (isDemoTracker) {
			if(GameController.instance != null)
				GameController.instance.TrackingDemoSheetFound(this.gameObject);		
			else if(MainController.instance != null)
				MainController.TrackingDemoSheetFound(this.gameObject);	
		} else {
			if(GameController.instance != null)
				GameController.instance.TrackerFound(this.gameObject);		
			else if(MainController.instance != null)
				MainController.TrackerFound(this.gameObject);		
		}
	}
	
	private void OnTrackingLost() {
		transform.position = startPosition;
		transform.rotation = startRotation;
		isTracking = false;	
		
		if (isDemoTracker) {
			if(GameController.instance != null)
				GameController.instance.TrackingDemoSheetLost(this.gameObject);		
			else if(MainController.instance != null)
				MainController.TrackingDemoSheetLost(this.gameObject);		
		} else {
			if(GameController.instance != null)
				GameController.instance.TrackerLost(this.gameObject);		
			else if(MainController.instance != null)
				MainController.TrackerLost(this.gameObject);			
		}
	}
}
