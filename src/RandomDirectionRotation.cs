/*
 * Turns the object about one chosen axis toward a random angle and picks a new angle on arrival.
 */
using UnityEngine;

public class RandomDirectionRotation : MonoBehaviour {
	
	public enum RandomDirection {X,Y,Z}
	public RandomDirection randomizeDirection;
	private float cachedTime, newRotation, oldRotation;
	public float gaugeSpeed = 1.0f;

	void OnEnable () {
		RandomizeRotation();
	}
	
	void RandomizeRotation() {
		cachedTime = Time.time;
		// The integer overload gives whole degrees from 0 to 358.
		newRotation = Random.Range(0,359);
	}
	
	void Update () {
		Vector3 cacheRotation = Vector3.zero;
		
		if(oldRotation != newRotation) {
			// Each frame the step rate is re-rolled between 1 and 9 degrees per second, times
			// gaugeSpeed. MoveTowards lands exactly on the target, so the equality check
			// eventually fails and triggers a new angle.
			oldRotation = Mathf.MoveTowards(oldRotation, newRotation, Random.Range(1,10) * Time.deltaTime * gaugeSpeed);
			
			if(randomizeDirection == RandomDirection.X) {
				cacheRotation.x = oldRotation;			
			} else if(randomizeDirection == RandomDirection.Y){
				cacheRotation.y = oldRotation;
			} else if(randomizeDirection == RandomDirection.Z) {
				cacheRotation.z = oldRotation;
			}
				
			transform.localRotation = Quaternion.Euler(cacheRotation);
				
		} else 
			RandomizeRotation();
	}
}
