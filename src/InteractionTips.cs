/*
 * Keeps the first child shown only while MainController reports fullscreen and no node video,
 * rechecked every frame.
 */
using UnityEngine;

public class InteractionTips : MonoBehaviour 
{
	private GameObject mChild;
	
	private void Start ()
	{
		// Needs at least one child transform under this object.
		mChild = transform.GetChild(0).gameObject;
	}
	
	private void LateUpdate () 
	{
		if (!mChild.activeSelf && MainController.instance.isFullscreen && !MainController.instance.isNodeVideo)
			mChild.SetActive(true);
		
		if (mChild.activeSelf)	
			if (!MainController.instance.isFullscreen || MainController.instance.isNodeVideo)
				mChild.SetActive(false);
	}
}
