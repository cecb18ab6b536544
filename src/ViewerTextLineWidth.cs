/*
 * Every frame, in edit mode too, sets the label's line width to targetWidth's x scale minus
 * offsetBy, e.g. 400 - 20 = 380.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class ViewerTextLineWidth : MonoBehaviour
{
	public Transform targetWidth;
	public int offsetBy;
	private UILabel mLabel;
	private UIRoot root;
	
	void Awake()
	{
		mLabel = GetComponent<UILabel>();		
		root = (FindObjectOfType(typeof(UIRoot)) as UIRoot);
	}
	
	void LateUpdate ()
	{
		if ( root == null )
			root = (FindObjectOfType(typeof(UIRoot)) as UIRoot);
		
		float scale = root.activeHeight / (float)Screen.height;
		mLabel.lineWidth = (int)targetWidth.transform.localScale.x - offsetBy;
		scale = (480 - mLabel.lineWidth) / 180f;
	}
}
