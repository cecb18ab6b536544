/*
 * Restarts the attached AudioSource from the beginning on every click.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySoundOnClick : MonoBehaviour {
	
	void OnClick() {
		audio.Stop();
		audio.Play();
	}
}
