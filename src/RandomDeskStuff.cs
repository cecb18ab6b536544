/*
 * On click, a speaker toggles the background music volume between 0 and 0.25, and a light toggles
 * the desk light with a click sound. Speaker behaviour wins if both flags are set.
 */
using UnityEngine;

public class RandomDeskStuff : MonoBehaviour {
	
	public bool isLight, isSpeaker;
	
	public AudioSource bgMusic;
	public Light deskLights;
	public AudioClip deskLightClick;
	
	void OnClick () {
		if(isSpeaker)
		   ToggleMusic();
		else if(isLight)
			ToggleLights();
	}
	
	void ToggleLights() {
		deskLights.enabled = !deskLights.enabled;
		NGUITools.PlaySound(deskLightClick);
	}
	
	void ToggleMusic() {
		if(bgMusic.volume == 0)
			bgMusic.volume = 0.25f;
		else
			bgMusic.volume = 0;
	}
}
