/*
 * Hides the target object whenever this object becomes active, optionally showing it again when
 * this object deactivates.
 */
using UnityEngine;
public class DisableOtherOnEnable : MonoBehaviour 
{
	public GameObject targetToDisable;

	public bool alsoEnableTargetOnDisable = true;

	void OnEnable()
	{
		targetToDisable.SetActive(false);
	}

	void OnDisable()
	{
		// When false, the target stays hidden after this object deactivates.
		if(alsoEnableTargetOnDisable)
		{
			targetToDisable.SetActive(true);
		}
	}

}
