/*
 * Switches between a node's video and model views: on enable it shows itself only when the active
 * node has both a video path and a model prefab name and snaps the slider to the current mode; a
 * click tweens it to match.
 */
using UnityEngine;
using System.Collections;

public class ViewerModelToggleButton : MonoBehaviour
{
	public Transform foregroundSlider;
	public GameObject content;
	
	void OnEnable()
	{
		content.SetActive(!(MainController.instance.activeNodeData == null || 
			MainController.instance.activeNodeData.mVideoPath == string.Empty ||
			MainController.instance.activeNodeData.mModelViewerPrefabName == string.Empty));
		collider.enabled = content.activeSelf;
		iTween.Stop(foregroundSlider.gameObject);
		// x 75 marks video mode, -75 the other.
		foregroundSlider.localPosition = foregroundSlider.transform.localPosition.WithX(
			MainController.instance.isNodeVideo ? 75 : -75) ;
	}
	
	void OnClick()
	{
		StartCoroutine(SLIDEME());

	}
	
	System.Collections.IEnumerator SLIDEME ()
	{
		// Waits a frame so the tween targets isNodeVideo as it stands after the click's frame.
		yield return null;
		
		iTween.Stop(foregroundSlider.gameObject);
		iTween.MoveTo(foregroundSlider.gameObject, iTween.Hash("x", 
		                                                       MainController.instance.isNodeVideo ? 75 : -75, 
		                                                       "islocal", true));
	}
}
