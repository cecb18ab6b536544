/*
 * Sizes a clipping panel's clip width and height to a fraction of the screen minus an offset, in
 * UIRoot units; unclipped panels are left alone.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(UIPanel))]
public class UIPanelClipByScreen: MonoBehaviour {
	private UIPanel mPanel;
	
	public bool useXScale;
	public float xOffset;
	public float xPerc;
	
	public bool useYScale;
	public float yOffset;
	public float yPerc;

	private void OnEnable () {
		mPanel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () {
		xPerc = Mathf.Clamp01(xPerc);
		yPerc = Mathf.Clamp01(yPerc);
		
		if (mPanel.clipping != UIDrawCall.Clipping.None) {
			// factor turns pixels into UIRoot units: activeHeight 720 on a 1080-pixel screen gives
			// 0.667, so 1920 wide with xPerc 0.5 and xOffset 20 gives 620.
			float factor = (float) (FindObjectOfType(typeof(UIRoot)) as UIRoot).activeHeight / Screen.height;
			Vector4 clipRange = mPanel.clipRange; 
			
			if (useXScale) 
				clipRange.z = (Screen.width  * factor * xPerc) - xOffset;
			
			if (useYScale) 
				clipRange.w = (Screen.height * factor * yPerc) - yOffset;
			
			mPanel.clipRange = clipRange;
		}
	}
}
