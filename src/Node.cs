/*
 * Represents a selectable map location that carries its NodeData and forwards clicks to cave mode,
 * the game controller or the main controller. Start copies the GameObject's name into the data.
 * For ordinary nodes it also finds a companion "<name>_TopImage" object and hides that object's
 * first child.
 */
using UnityEngine;
using System.Collections;

public class Node : MonoBehaviour {
	
	[HideInInspector]
	public Vector3 originalScale;
	[HideInInspector]
	public float mDistanceFromNodePointer;
	
	public float mRat;
	public NodeData mNodeData;
	public bool isCaveNode, isGameNode;
	[HideInInspector]
	public bool magnifyThisNode;
	[HideInInspector]
	public GameObject myTopImage;
	private bool changeMagnification;
	private float bigTimer;
	
	void Start () {
		if(!isCaveNode && !isGameNode)
		{
			myTopImage = GameObject.Find(gameObject.name + "_TopImage");
			myTopImage.transform.GetChild(0).gameObject.SetActive(false);
		}
		originalScale = transform.localScale;
		mNodeData.mName = gameObject.name;
	}
	
	void Update () {
		bigTimer -= Time.deltaTime;
		// magnifyThisNode clears itself once bigTimer has dropped below zero.
		if(bigTimer < 0 && magnifyThisNode)
			magnifyThisNode = false;	
	}
	
	void OnClick() {
		// Clicks are ignored while the main controller's viewer is open.
		if((MainController.instance != null) && MainController.instance.TheViewer.activeSelf)
			return;
		
		StartCoroutine(WaitFrameOnClick());
	}
	
	/// <summary>
	/// Selection runs one frame after the click instead of inside the click handler.
	/// </summary>
	IEnumerator WaitFrameOnClick() {
		yield return null;
		
		if(isCaveNode)
	   		CaveMode.SelectNode(this);
		else if(GameController.instance != null)
	  		GameController.instance.SelectNode(this);
		else
			MainController.SelectNode(this);
	}
	
	private void UpdateScale() {
		Vector3 pointerPositionCache = NodeController.NodePointer;
		
		// Heights are zeroed so only horizontal distance to the pointer counts.
		pointerPositionCache.y = 0;
		Vector3 nodePositionCache = transform.position;
		nodePositionCache.y = 0;
		
		float distCache = Vector3.Distance(pointerPositionCache, nodePositionCache);
		
		mDistanceFromNodePointer = distCache;
	
		// Beyond MaxRange the node keeps its original scale with mRat -1. Inside MinMaxRange it
		// gets full MaxScale with mRat -2.
		if(distCache > NodeController.MaxRange) {
			transform.localScale = originalScale;
			mRat = -1.0f;
			return;
		} else if(distCache < NodeController.MinMaxRange) {
			transform.localScale = originalScale * NodeController.MaxScale;
			mRat = -2.0f;
			return;
		}
		
		float fullRange = NodeController.MaxRange - NodeController.MinMaxRange;
		float percentage = (distCache - NodeController.MinMaxRange) / fullRange;
		
		percentage *= percentage;
		
		mRat = percentage;
		
		if(percentage < 0 || percentage > 1)
			Debug.LogWarning("Invalid Ratio: " + percentage);
		
		// The squared ratio blends MaxScale down to 1. With MinMaxRange 1, MaxRange 5, MaxScale 2
		// and distance 3, the ratio is 0.5, squared 0.25, so the factor is 2 - 0.5 + 0.25 = 1.75.
		transform.localScale = originalScale * (NodeController.MaxScale - percentage * NodeController.MaxScale + percentage);
	}
	
}
