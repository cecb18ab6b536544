using UnityEngine;

/// <summary>
/// Faces the object toward the camera found by the name ARCamera, taking the camera's up as its
/// own. Start throws if no such object exists.
/// </summary>
public class LaggingLookAtTarget : MonoBehaviour
{
	private Transform lookAtTarget;

	// Use this for initialization
	void Start()
	{
		lookAtTarget = GameObject.Find("ARCamera").transform;
	}

	// Update is called once per frame
	void Update()
	{
		transform.LookAt(lookAtTarget);
		transform.rotation = Quaternion.LookRotation( transform.forward, lookAtTarget.up);
	}
}
