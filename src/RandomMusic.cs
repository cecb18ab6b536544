/*
 * Persistent music player that keeps playing random clips loaded by name from Resources, except in
 * the GameLevelSelect and GameMode scenes, where it stops. Any later copy on a different
 * GameObject destroys itself.
 */
using UnityEngine;

public class RandomMusic : MonoBehaviour {

	public string[] musicNames;

	public static RandomMusic i;
	bool playMusic = true;

	string currentScene = "pre";

	void Awake () {
		if(i != null) {
			if(i.gameObject != this.gameObject)
				Destroy(this.gameObject);
		} else {
			i = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
	
	void Update () {
		
		// Scene rules are re-evaluated only when the loaded level name changes from the cached
		// one.
		if(currentScene != Application.loadedLevelName) {
			
			if(Application.loadedLevelName == "GameLevelSelect" || Application.loadedLevelName == "GameMode") {
				audio.Stop();
				playMusic = false;
			} else {
				playMusic = true;
			}
			
			currentScene = Application.loadedLevelName;
		}
		
		if(playMusic && !audio.isPlaying) {
			audio.clip = Resources.Load(musicNames[Random.Range(0,musicNames.Length)],typeof(AudioClip)) as AudioClip;
			audio.Play();
			
			// Unloading after switching clips lets the engine release the previous clip once
			// nothing references it.
			Resources.UnloadUnusedAssets();
		}
	}
}
