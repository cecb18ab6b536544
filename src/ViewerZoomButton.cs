/*
 * Hides the zoom button's label, sprite and collider in fullscreen and shows them otherwise, using
 * the collider's state as the visibility record so each change is written once.
 */
using UnityEngine;

public class ViewerZoomButton : MonoBehaviour
{
	private UISprite mSprite;
	private UILabel mLabel;
	
	// Use this for initialization
	void Start ()
	{
		mSprite = GetComponentInChildren<UISprite>();
		mLabel = GetComponentInChildren<UILabel>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if ( collider.enabled )
		{
			if (MainController.instance.isFullscreen)
			{
				mLabel.enabled = mSprite.enabled = collider.enabled = false;
			}
		}
		else
		{
			if (!MainController.instance.isFullscreen)
			{
				mLabel.enabled = mSprite.enabled = collider.enabled = true;
			}
		}
	}
}
