/*
 * Spins the object by rotateAmount degrees per second, in local or world space according to
 * isLocal.
 */
using UnityEngine;

public class PlanetRotate : MonoBehaviour {
	
	public bool isLocal = true;
	public Vector3 rotateAmount;
	
	void Update () {
		transform.Rotate(rotateAmount * Time.deltaTime,isLocal ? Space.Self : Space.World);
	}
}
