/*
 * Each frame points the button's message and label at an action: BACK toggles fullscreen only when
 * fullscreen and the active node has a fun fact; every other case shows CLOSE and calls
 * CloseViewer.
 */
using UnityEngine;

public class ViewerBackButton : MonoBehaviour
{	
	private UIButtonMessage mMessage;
	
	private UISprite mSprite;
	private UILabel mLabel;

	// Use this for initialization
	void Awake ()
	{
		mLabel = GetComponentInChildren<UILabel>();
		mSprite = GetComponentInChildren<UISprite>();
		mMessage = GetComponent<UIButtonMessage>();
	}

	// Update is called once per frame
	void Update ()
	{
		if (MainController.instance.isFullscreen)
		{
			mMessage.functionName = "ToggleFullScreen";
			mLabel.text = "BACK";
			
			if ( MainController.instance.activeNodeData == null || MainController.instance.activeNodeData.funFact == string.Empty )
			{
				mMessage.functionName = "CloseViewer";
				mLabel.text = "CLOSE";
			}
		}
		else
		{
			mMessage.functionName = "CloseViewer";
			mLabel.text = "CLOSE";
		}
	}
}
