/*
 * Lets its object stay active only the first time it is enabled. Each later enable switches it
 * straight off again for as long as this component instance lives.
 */
using UnityEngine;

public class DisableAfterFirstTime : MonoBehaviour {

	
	bool hasBeenShown;
	
	void OnEnable () {
		if(hasBeenShown){
			this.gameObject.SetActive(false);
		}
		else{
			hasBeenShown = true;
		}
	}
		
}
