/*
 * Stretches and aims a line at a sibling transform. Start finds the target, and each frame Update
 * points the line at it, scales it to the distance and pins it to its starting world position.
 */
using UnityEngine;

public class DottedLine : MonoBehaviour {

	public Transform lookAtObject;
	public Transform arCam;
	public Vector3 initialPosition;
	
	// Use this for initialization
	void Start () {
		arCam = GameObject.Find("ARCamera").transform;
		// Every transform under the parent other than this one and its first child is a candidate,
		// and the last one found wins. This object must have at least one child.
		Transform[] trans = transform.parent.GetComponentsInChildren<Transform>();
		foreach(Transform t in trans){
			if(t.gameObject != this.gameObject && t.gameObject != gameObject.transform.GetChild(0).gameObject){
				lookAtObject = t;
			}
		}
		initialPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 lookAtDiff = lookAtObject.position - transform.position;
		Vector3 camDiff = arCam.position - transform.position;
		camDiff.y = 0;
		// Forward points at the target, and up leans toward the camera's horizontal direction. The
		// Z scale equals the distance, so a mesh one unit long along Z exactly reaches the target.
		transform.rotation = Quaternion.LookRotation(lookAtDiff,camDiff);
		transform.localScale = new Vector3(1,1,(lookAtDiff).magnitude);
		transform.position = initialPosition;
	}
}
