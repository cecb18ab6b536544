/*
 * Pulses a voice-over button while its audio plays, and hides it, collider included, when there is
 * no clip or the view is fullscreen.
 */
using UnityEngine;

public class ViewerAudioButton : MonoBehaviour
{
	public AudioSource VoiceOverAudio;
	
	private UISprite mSprite;
	public float pulseSpeed = 1f;
	Vector3 startSize = Vector3.zero;

	// Use this for initialization
	void Awake ()
	{
		mSprite = GetComponent<UISprite>();
		// Captured before any pulse so it is the resting size that OnEnable and Update restore.
		startSize = transform.localScale;
	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	void OnEnable()
	{
		transform.localScale = startSize;
	}
	private void OnDisable()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		if ( VoiceOverAudio.clip == null ||  MainController.instance.isFullscreen == true )
		{
			mSprite.enabled = false;
			collider.enabled = false;
			return;
		}
		
		collider.enabled = true;
		if (!mSprite.enabled)
		{	mSprite.enabled = true; }
		
		if ( VoiceOverAudio.isPlaying )
		{
			// amt runs 0 to 1, growing the button up to 15%; at pulseSpeed 1 a cycle lasts about
			// 1.26 seconds, on real time so time scale has no effect.
			float amt = (Mathf.Sin(Time.realtimeSinceStartup * pulseSpeed * 5) + 1) / 2;
			transform.localScale = ( amt * 0.15f + 1) * startSize;
			mSprite.color = Color.white.WithGreen(0.75f).WithRed(0.5f).WithBlue(0.5f);
		}
		else
		{
			transform.localScale = startSize;
			mSprite.color = Color.white;
		}
	}
}
