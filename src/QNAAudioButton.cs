/*
 * Hides this sprite when the audio source has no clip and repositions the source with WithX(0).
 * With a clip it shows the sprite, uses WithX(-50) and pulses scale and tint while the clip plays.
 * A click toggles playback.
 */
using UnityEngine;

public class QNAAudioButton : MonoBehaviour {

	public AudioSource theSource;
	
	private Vector3 startSize;
	private UISprite mSprite;
	
	// Use this for initialization
	void Start () {
		mSprite = GetComponent<UISprite>();
		startSize = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if (theSource.clip == null) {
			if (mSprite.enabled) {
				mSprite.enabled = false;
				theSource.transform.localPosition = theSource.transform.localPosition.WithX(0);
			}
		} else {
			if (!mSprite.enabled) {
				mSprite.enabled = true;
				theSource.transform.localPosition = theSource.transform.localPosition.WithX(-50);
			}
			if (theSource.isPlaying) {
				// wave runs from 0 to 1, so the scale swings between 1.1 and 1.25 times the
				// starting size.
				float wave = (Mathf.Sin(Time.realtimeSinceStartup * 5) + 1) /2;
				transform.localScale = startSize * (0.15f * wave + 1.1f);
				mSprite.color = Color.white.WithGreen(0.75f).WithRed(0.5f).WithBlue(0.5f);
			} else {
				transform.localScale = startSize;
				mSprite.color = Color.white;
			}
		}
	}
	
	private void OnClick()
	{
		if (theSource.isPlaying)
			theSource.Stop();
		else
			theSource.Play();
	}
}
