using UnityEngine;

public class PlaySoundOnInterval : MonoBehaviour {
	
	public AudioClip clipToPlay;
	public float timeBetweenPlays;
	private float timeBetweenCache;
	
	void Awake () {
		timeBetweenCache = timeBetweenPlays;
	}
	
	/// <summary>
	/// The timer starts over each time the object is enabled.
	/// </summary>
	void OnEnable() {
		timeBetweenPlays = timeBetweenCache;
	}
	
	void Update () {
		timeBetweenPlays -= Time.deltaTime;
		
		// The countdown is reset before playing, so one clip plays per interval.
		if(timeBetweenPlays < 0) {
			timeBetweenPlays = timeBetweenCache;
			NGUITools.PlaySound(clipToPlay);
		}
	}
}
