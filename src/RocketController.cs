/*
 * Enables the collider and launch button only in Explore map mode once the rocket is unlocked;
 * otherwise it stops the launch and hides everything. A click runs a coroutine that plays audio
 * and counts down. It then shows the ship with restarted particles for 7.5 seconds and brings the
 * button back 2 seconds later.
 */
using UnityEngine;
using System.Collections;

public class RocketController : MonoBehaviour {

	public bool simulate = false;
	
	public GameObject theShip;
	public GameObject theButton;
	public GameObject countDown;
	public UILabel countDownLabel;

	public Unlockable rocketUnlock;
	
	private bool isGoing = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (collider.enabled) {
			if (MainController.instance.MapMode != MainController.MapModeVersions.Explore || !rocketUnlock.isUnlocked) {
				collider.enabled = false;
				// A coroutine stopped by name must have been started by name, which is why OnClick
				// passes the string; resetting isGoing lets the next click start over.
				StopCoroutine("StartSimulation");
				isGoing = false;
				theShip.SetActive(false);
				theButton.SetActive(false);
				countDown.SetActive(false);	
				audio.Stop();			
			}
		} else {
			if (MainController.instance.MapMode == MainController.MapModeVersions.Explore && rocketUnlock.isUnlocked) {
				collider.enabled = true;
				theButton.SetActive(true);
			}
		}
	}
	
	private void OnClick()
	{
		StartCoroutine("StartSimulation");
	}
	
	IEnumerator StartSimulation()
	{		
		// Repeated clicks during a launch end here, so runs never overlap.
		if (isGoing) {
			yield break;
		}
		isGoing = true;
		theButton.SetActive(false);
		audio.Play();
		countDown.SetActive(true);
		countDownLabel.text = "!!!";
		yield return new WaitForSeconds(.6F);
		countDownLabel.text = "3";
		yield return new WaitForSeconds(1F);
		countDownLabel.text = "2";
		yield return new WaitForSeconds(1F);
		countDownLabel.text = "1";
		yield return new WaitForSeconds(1F);
		countDown.SetActive(false);
		theShip.SetActive(true);
		foreach(ParticleSystem ps in theShip.GetComponentsInChildren<ParticleSystem>()) {
			ps.Clear();
			ps.Play();
		}
		
		yield return new WaitForSeconds(7.5F);
		theShip.SetActive(false);
		yield return new WaitForSeconds(2F);

		audio.Stop();		
		theButton.SetActive(true);
		isGoing = false;
	}
	
}
