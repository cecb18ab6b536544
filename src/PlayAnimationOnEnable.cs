/*
 * Plays the named animation each time the object is enabled. A click stops it and resets the scale
 * to one.
 */
using UnityEngine;

public class PlayAnimationOnEnable : MonoBehaviour {
	
	public string animationName;
	void OnEnable () {
		animation.Play(animationName);
	}
	
	void StopAnimation() {
		animation.Stop();
		transform.localScale = Vector3.one;
	}
	
	void OnClick() {
		StopAnimation();
	}
}
