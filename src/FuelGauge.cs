/*
 * Turns the needle about Z from -50 to +50 degrees as GameController's progressionPercentage goes
 * from 0 to 1. Quaternion.Lerp clamps that value, and 0.5 gives 0 degrees.
 */
using UnityEngine;

public class FuelGauge : MonoBehaviour {

	public Transform fuelNeedlePivot;
	Vector3 leftNeedlePos = new Vector3(0,0,-50);
	Vector3 rightNeedlePos = new Vector3(0,0,50);
	
	void OnEnable () {
		
	}
	
	// Update is called once per frame
	void Update () {
		fuelNeedlePivot.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(leftNeedlePos), Quaternion.Euler(rightNeedlePos), GameController.instance.progressionPercentage);
	}
}
