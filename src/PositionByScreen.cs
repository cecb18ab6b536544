/*
 * Places a UI element at fractions of the screen size converted into UIRoot units, plus offsets.
 * It runs on enable and, when keepUpdating is set, every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PositionByScreen : MonoBehaviour {
	
	public bool setX;
	public float positionByX;
	public int offsetX;
	public bool setY;
	public float positionByY;
	public int offsetY;
	public bool keepUpdating;
	
	private UIRoot uiRoot;
	
	private float scaleFactor;
	
	void Start () {
	
	}

	void OnEnable() {
		CheckPosition();
	}
	
	void Update () {
		if(keepUpdating) {
			CheckPosition();
		}
	}
	
	public void CheckPosition() {
		
		if(uiRoot == null)
			uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
		
		// This converts pixels to UI units. An activeHeight of 720 on a 1440-pixel-tall screen
		// gives 0.5, so positionByX 0.5 on a 2560-wide screen yields x 640.
		scaleFactor = (uiRoot.activeHeight * 1.0f) / Screen.height;
		
		// A mismatch on either axis triggers RePosition, which writes only the axes whose set flag
		// is true.
		if(transform.localPosition.x != Screen.width * positionByX * scaleFactor + offsetX) {
			RePosition();
			return;
		} else if(transform.localPosition.y != Screen.height * positionByY * scaleFactor + offsetY) {
			RePosition();
			return;
		}
	}
	
	private void RePosition() {
		Vector3 pos = transform.localPosition;
		
		if(setX)
			pos.x = (Screen.width * positionByX * scaleFactor) + offsetX;
		
		if(setY)
			pos.y = (Screen.height * positionByY * scaleFactor) + offsetY;
		
		transform.localPosition = pos;
	}
}
