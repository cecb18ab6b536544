using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class AnimationColorSpriteHelper : MonoBehaviour {

	UISprite mySprite;

	public Color myColor;

	// Use this for initialization
	void Start () {
		mySprite = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so any other sprite color change is overwritten.
		mySprite.color = myColor;
	}
}
