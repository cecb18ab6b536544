using UnityEngine;

public class LabelFacesUp : MonoBehaviour 
{
	private Transform parentTransform;

	// Use this for initialization
	void Start () 
	{
		parentTransform = this.transform.parent;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Euler z is 0..360, so the first branch covers the parent's upper half-turn and flips the
		// label to stay readable.
		if ( parentTransform.localRotation.eulerAngles.z >= 0 && parentTransform.localRotation.eulerAngles.z <= 180 )
		{
			transform.localRotation = Quaternion.Euler( Vector3.zero.WithZ(-90));
		}

		else
		{
			transform.localRotation = Quaternion.Euler( Vector3.zero.WithZ(90));
		}
	}
}
