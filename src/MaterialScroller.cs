/*
 * Scrolls the main texture offset of this renderer's material by scrollAmount per second, and
 * disables itself at Start when that amount is zero.
 */
using UnityEngine;

public class MaterialScroller : MonoBehaviour {
	
	public Vector2 scrollAmount;
	
	void Start () {
		if(scrollAmount == Vector2.zero)
			enabled = false;
	}
	
	void Update () {
		Vector2 textureOffset = renderer.material.mainTextureOffset;
		
		// Each offset component snaps back to 0 once it passes ±10, which keeps the value bounded.
		if(textureOffset.x > 10 || textureOffset.x < -10)
			textureOffset.x = 0;	
		
		if(textureOffset.y > 10 || textureOffset.y < -10)
			textureOffset.y = 0;	
		
		renderer.material.mainTextureOffset = textureOffset;
		
		renderer.material.mainTextureOffset += scrollAmount * Time.deltaTime;
	}
}
