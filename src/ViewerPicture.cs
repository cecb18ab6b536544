/*
 * While enabled, shows a draggable, pinch-scalable copy of the object under viewedObjectPivot.
 * OnEnable turns off the cave camera, remembering whether it was on, clones the first child into
 * myViewedObjectPivot and subscribes to drag and pinch; OnDisable unsubscribes, restores the
 * camera and puts back the source pivot's saved scale.
 */
using UnityEngine;

public class ViewerPicture : MonoBehaviour {

	public GameObject viewedObjectPivot;
	public GameObject myViewedObjectPivot;
	float worldScale;
	
	public Camera CaveCamera;
	bool CaveCameraUsed = false;
	
	Vector3 viewerScale;

	// Use this for initialization
	void OnEnable ()
	{
		CaveCameraUsed = CaveCamera && CaveCamera.enabled;
		if ( CaveCamera )
		        { CaveCamera.enabled = false; }
		SetChild();

		FingerGestures.OnDragMove += HandleFingerGesturesOnDragMove;
		FingerGestures.OnPinchMove += HandleFingerGesturesOnPinchMove;
		
		// Screen pixels to UI units: activeHeight 720 on a 1080-pixel screen gives about 0.667.
		worldScale = (FindObjectOfType(typeof(UIRoot)) as UIRoot).activeHeight / (float)Screen.height;
		
		viewerScale = viewedObjectPivot.transform.localScale;

	}
	
	void HandleFingerGesturesOnPinchMove (Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		float scale = myViewedObjectPivot.transform.localScale.x;
		// A pinch delta of 100 adds 0.1, held within 0.25 to 2.
		scale = Mathf.Clamp( scale + delta * 0.001f, 0.25f, 2f );
	        myViewedObjectPivot.transform.localScale = Vector3.one * scale;
	}

	void HandleFingerGesturesOnDragMove (Vector2 fingerPos, Vector2 delta)
	{
		// On 1920x1080, a finger at (1200, 540) becomes (240, 0), then (160, 0) after scaling.
		fingerPos += new Vector2(-Screen.width / 2, -Screen.height / 2);
		fingerPos *= worldScale;
		myViewedObjectPivot.transform.localPosition = fingerPos;
	}

	void OnDisable ()
	{
		FingerGestures.OnDragMove -= HandleFingerGesturesOnDragMove;
		FingerGestures.OnPinchMove -= HandleFingerGesturesOnPinchMove;
		
		if ( CaveCameraUsed )
	        { 
		        CaveCamera.enabled = true;
		        CaveCameraUsed = false;
		}
		viewedObjectPivot.transform.localScale = viewerScale;
	}

	void SetChild()
	{
		if ( myViewedObjectPivot.transform.childCount != 0 )
		{
			while(myViewedObjectPivot.transform.childCount > 0)
			{
				Transform firstChild = myViewedObjectPivot.transform.GetChild(0);
				// Unparented first because Destroy takes effect at frame end; otherwise childCount
				// would not drop and the loop would not end.
				firstChild.transform.parent = null;
				GameObject.Destroy( firstChild.gameObject );
			}
		}
		// Requires viewedObjectPivot to have at least one child.
		GameObject orig = viewedObjectPivot.transform.GetChild(0).gameObject;
		GameObject clone = Instantiate(orig) as GameObject;
		
		myViewedObjectPivot.transform.localScale = viewedObjectPivot.transform.localScale;
		myViewedObjectPivot.transform.localPosition = Vector3.zero;
		clone.transform.parent = myViewedObjectPivot.transform;
		clone.transform.localScale = orig.transform.localScale;
		clone.transform.localPosition = Vector3.zero;
		myViewedObjectPivot.transform.localScale = Vector3.one;
	}
}
