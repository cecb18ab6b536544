using UnityEngine;

/// <summary>
/// Holds a fixed world rotation every frame, cancelling any parent rotation.
/// </summary>
public class ForceRotation : MonoBehaviour {

	public Vector3 forceRotation;
	
	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.Euler(forceRotation);
	}
}
