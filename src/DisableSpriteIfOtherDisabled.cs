using UnityEngine;

/// <summary>
/// Mirrors target's active state onto this sprite each frame.
/// </summary>
public class DisableSpriteIfOtherDisabled : MonoBehaviour {

	public	GameObject	target;

	UISprite mySprite;

	// Use this for initialization
	void Start () {
		mySprite = this.gameObject.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if(target.activeSelf){
			mySprite.enabled = true;
		}
		else{
			mySprite.enabled = false;
		}
	}
}
