/*
 * Points an arrow at the airplane while its first child's renderer is off screen, and hides the
 * arrow while that renderer is visible. Off-screen positions are clamped to the screen edge,
 * centred on the screen middle, and converted to UI units.
 */
using UnityEngine;

public class GameAirplaneLocationArrow : MonoBehaviour {

	public GameObject airplane;
	public GameObject scalerObject;
	Renderer airplaneRenderer;
	public bool updateScreenRatio;
	/// <summary>
	/// The number of UI units per screen pixel. For example, an activeHeight of 720 on a 1440-pixel
	/// screen gives 0.5.
	/// </summary>
	float screenRatio = 1f;
	
	
	
	void Start () {
		airplaneRenderer = airplane.transform.GetChild(0).gameObject.renderer;
		Debug.LogWarning(airplaneRenderer.gameObject.name);
		
		GetScreenRatio();
	}
	
	void GetScreenRatio(){
		screenRatio = ((UIRoot)FindObjectOfType(typeof(UIRoot))).activeHeight/(float)Screen.height;
	}
	
	void Update () {
		// Set this flag to make the next frame re-read the ratio once, for example after a
		// resolution change.
		if(updateScreenRatio){
			updateScreenRatio = false;
			GetScreenRatio();
		}
		if(airplaneRenderer.isVisible){
			if(scalerObject.activeSelf){
				scalerObject.SetActive(false);
			}
		}
		else{
			Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(airplane.transform.position);
			screenPos.x = Mathf.Clamp(screenPos.x, 0f, (float)Screen.width);
			screenPos.y = Mathf.Clamp(screenPos.y, 0f, (float)Screen.height);
			// For example, on a 1000x800 screen a plane at x 1500 clamps to 1000 and becomes +500
			// from the centre.
			screenPos.x -= Screen.width/2;
			screenPos.y -= Screen.height/2;
			screenPos.z = 0;
			
			if(!scalerObject.activeSelf){
				scalerObject.SetActive(true);
			}
			transform.rotation = Quaternion.LookRotation(screenPos-Vector3.zero, Vector3.back);
			transform.localPosition = screenPos * screenRatio;
		}
	}
}
