/*
 * Keeps the local scale uniform by copying one chosen axis onto the other two every LateUpdate, in
 * the editor too. When the parent's x scale exceeds 1.1, it also sets a width fraction on mResize
 * based on the screen aspect.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MatchScaleToX : MonoBehaviour {
	
	public enum Axis { X, Y, Z }
	
	public Axis mAxis;
	public ResizeByScreen mResize;
	
	public float fRange;
	
	private float sizeDefault = 0.45f;
	private float size169 = .52f;
	private float size43 = .66f;
	
	private float f43 = 4.0f/3.0f;
	private float f169 = 16.0f/9.0f;
	
	void Start () {
		
	}
	
	void LateUpdate () {
		UpdateOtherAxis();
				
		if(transform.parent.localScale.x > 1.1f)
		{
			float aspect = (1.0f * Screen.width) / (1.0f * Screen.height);
	
			// This interpolates linearly between aspect ratios: 16:9 gives 0.52, 4:3 gives 0.66,
			// and wider screens fall below 0.52.
			fRange = size169 + (f169 - aspect)/(f169 - f43) * (size43 - size169);
			
			mResize.percentWidth = fRange;
		}
		else
		{
			fRange = 0;
		}
	}


	void UpdateOtherAxis()
	{
		Vector3 tempScale = transform.localScale;
		
		switch(mAxis)
		{
			case Axis.X:
					tempScale.y = tempScale.z = tempScale.x;
					break;
					
			case Axis.Y:
					tempScale.x = tempScale.z = tempScale.y;
					break;
					
			case Axis.Z:
					tempScale.x = tempScale.y = tempScale.z;
					break;
		}
		
		if(transform.localScale != tempScale)
			transform.localScale = tempScale;
	}


}
