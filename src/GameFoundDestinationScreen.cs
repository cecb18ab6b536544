/*
 * Runs a two-stage capture minigame. On each enable, the catch meter and needle are reset from the
 * game controller's progression. TransferCatchMeter then starts a coroutine that fills a green
 * bar, spins a wheel needle and waits for StopSpinner to set a flag it polls each frame. Update
 * turns the needle only while needleSpinning is set, and the coroutine compares where the needle
 * stopped with the green share. A capture ends the game. An escape counts an attempt, waits for
 * GetNewClue, then raises the phone. The chase song replaces the background music until the
 * spinner stops.
 */
using UnityEngine;
using System.Collections;

public class GameFoundDestinationScreen : MonoBehaviour 
{
	public Transform needlePivot;
	public GameObject[] fadeOutObjects;
	public GameObject[] fadeInObjects;
	public GameObject[] fadeInObjects2;
	public GameObject[] transferLabels;
	public GameObject spinnerObject; 
	public Transform spinnerScaleToPos;
	public Transform spinnerStartingPos;
	public Transform spinnerNeedle;
	public UISlider spinnerGreenBar;
	public Transform greenAreaLabel;
	public GameObject[] startingTexts;
	public GameObject randomTitlesStarting;
	public GameObject randomTitlesSpinning;
	public GameObject randomTitlesEscaped;

	public GameObject transferButton;
	public GameObject stopSpinnerButton;
	public GameObject newClueButton;

	public AudioClip drainingSound;
	public AudioClip fillingSound;
	public AudioSource bgMusic;
	private AudioClip oldSong;
	public AudioClip chasingSong;
	public AudioClip spinningWheelSound;
	public AudioClip capturedSound;
	public AudioClip escapedSound;

	/// <summary>
	/// Share of the wheel handed to the player: 1 minus progression, clamped to 0.1–0.9 in
	/// ResetAll.
	/// </summary>
	private float transferPercentage;
	/// <summary>
	/// The value transferSpeed is restored to on every reset.
	/// </summary>
	private float startingTransferSpeed = 0.1f;
	public float transferSpeed;

	public bool needleSpinning;
	private float needleSpinPercentage;
	public float spinnerSpinSpeed;
	/// <summary>
	/// Captured in Start before the coroutine rewrites spinnerSpinSpeed; it is the spin-up target
	/// and the divisor for the audio pitch.
	/// </summary>
	private float startingSpinSpeed;
	public float spinnerSlowdownSpeed;

	private bool stopTheSpinner;
	private bool isTransferring;
	private bool getNewClue;

	void Start()
	{
		startingSpinSpeed = spinnerSpinSpeed;
		Debug.LogWarning(startingTransferSpeed);
	}

	void OnEnable()
	{
		ResetAll();
	}

	void Update()
	{
		if (needleSpinning)
		{
			// needleSpinPercentage is a fraction of one turn that wraps to 0 past 1 and maps to
			// 0–359 degrees; for example, a speed of 0.5 gives one turn every two seconds.
			needleSpinPercentage += Time.deltaTime * spinnerSpinSpeed;
			if (needleSpinPercentage > 1) needleSpinPercentage = 0;
			spinnerNeedle.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Lerp(0, 359, needleSpinPercentage)));
		}
	}


	void ResetAll()
	{
		// Establish transfer percentage	
		transferPercentage = 1 - GameController.instance.progressionPercentage;
		// For example, a progression of 0.95 gives 0.05, raised to 0.1, and a progression of 0.02
		// gives 0.98, lowered to 0.9.
		if (transferPercentage < 0.1f) transferPercentage = 0.1f;
		else if (transferPercentage > 0.9f) transferPercentage = 0.9f;

		// Set text based on percentage
		foreach (GameObject go in startingTexts)
		{
			go.SetActive(false);
		}
		if (transferPercentage == 0) startingTexts[1].SetActive(true);
		else startingTexts[0].SetActive(true);


		// Set Starting Text
		foreach (GameObject go in transferLabels)
		{
			go.SetActive (false);
		}
		transferLabels [0].SetActive (true);

		// Reset catch meter progressbar
		spinnerGreenBar.sliderValue = 0;

		// Maps the share linearly from 50 to -50 degrees, so 0.1 gives 40 and 0.9 gives -40.
		needlePivot.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Lerp(50, - 50, transferPercentage)));
		spinnerNeedle.localRotation = Quaternion.Euler (Vector3.zero);

		spinnerObject.transform.localScale = spinnerStartingPos.localScale;
		spinnerObject.transform.localPosition = spinnerStartingPos.localPosition;

		randomTitlesStarting.SetActive(true);
		randomTitlesSpinning.SetActive(false);
		randomTitlesEscaped.SetActive(false);

		// Hide and show all
		foreach (GameObject go in fadeOutObjects)
		{
			// A duration of 0 snaps alpha at once, so every group starts from a known visible or
			// hidden state.
			TweenAlpha.Begin(go, 0, 1);
		}

		foreach (GameObject go in fadeInObjects)
		{
			TweenAlpha.Begin(go, 0, 0);
		}

		foreach (GameObject go in fadeInObjects2)
		{
			TweenAlpha.Begin(go, 0, 0);
		}

		transferButton.SetActive (true);
		stopSpinnerButton.SetActive (false);
		newClueButton.SetActive (false);

		// The spin ramps change the pitch, so it is put back to normal before the next round.
		audio.pitch = 1;
		audio.Stop ();

		transferSpeed = startingTransferSpeed;
		greenAreaLabel.transform.localRotation = Quaternion.identity;

		TweenAlpha.Begin (greenAreaLabel.GetChild(0).gameObject, 0, 0);
		TweenAlpha.Begin (spinnerNeedle.GetChild(0).gameObject, 0, 0);

		// Clears the previous round's stop request so a new spin does not end as soon as it
		// starts.
		stopTheSpinner = false;
	}

	void StopSpinner()
	{
		stopTheSpinner = true;
	}

	void TransferCatchMeter()
	{
		// Blocks a second coroutine from starting; the flag clears only once the spinner has
		// stopped.
		if (isTransferring) return;
		isTransferring = true;

		StartCoroutine("TransferCatch");
	}

	IEnumerator TransferCatch()
	{
		transferLabels [0].SetActive (false);
		transferLabels [1].SetActive (true);
		
		// Kept so the same track can be restored after the chase.
		oldSong = bgMusic.clip;
		bgMusic.Stop ();
		bgMusic.clip = chasingSong;
		bgMusic.Play ();

		audio.Stop ();
		audio.clip = fillingSound;
		audio.Play();

		// At the minimum share, filling 0.05 to 0.1 takes 2 s at 0.025 instead of 0.5 s at the
		// default 0.1.
		if (transferPercentage <= 0.1f) transferSpeed = 0.025f;
		
		TweenAlpha.Begin (greenAreaLabel.GetChild (0).gameObject, 0.5f, 1);


		float needleValue = transferPercentage;
		float fillFloat = 0.05f;
		// Both values move at the same rate from 0.4 and 0.05, so with a share of 0.4 the fill
		// reaches the share first; the loop ends after 3.5 s at speed 0.1.
		while (needleValue > 0 && fillFloat < transferPercentage)
		{
			// Transfer capture percentage
			needleValue -= Time.deltaTime * transferSpeed;
			needlePivot.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Lerp(50, - 50, needleValue)));

			// Transfer user catch percentage
			fillFloat += Time.deltaTime * transferSpeed;
			if (fillFloat > transferPercentage) fillFloat = transferPercentage;
			spinnerGreenBar.sliderValue = fillFloat;

			// Uses the same 0–359 mapping as the spinning needle, so the label marks where the
			// green area ends on the wheel.
			greenAreaLabel.localRotation = Quaternion.Euler(Vector3.zero.WithZ(Mathf.Lerp(0, 359, fillFloat)));

			yield return null;
		}
		audio.Stop ();
		transferLabels [1].SetActive (false);
		transferLabels [2].SetActive (true);

		foreach (GameObject go in fadeOutObjects)
		{
			TweenAlpha.Begin(go, 0.5f, 0);
		}

		yield return new WaitForSeconds(0.5f);

		transferButton.SetActive (false);
		randomTitlesStarting.SetActive(false);

		// Move and scale run together over 0.5 s.
		iTween.MoveTo(spinnerObject, iTween.Hash("position", spinnerScaleToPos.localPosition,"time", 0.5f, "isLocal", true));
		iTween.ScaleTo(spinnerObject, iTween.Hash("scale", spinnerScaleToPos.localScale,"time", 0.5f, "isLocal", true));

		stopSpinnerButton.SetActive (true);
		randomTitlesSpinning.SetActive(true);

		yield return null;

		foreach (GameObject go in fadeInObjects)
		{
			TweenAlpha.Begin(go, 0.5f, 1f);
		}

		yield return new WaitForSeconds(0.5f);

		TweenAlpha.Begin (spinnerNeedle.GetChild(0).gameObject, 0.5f, 1);

		yield return new WaitForSeconds(0.5f);

		audio.clip = spinningWheelSound;
		audio.pitch = 0;
		audio.Play();

		needleSpinning = true;

		// Spin-up mirrors the slowdown: speed rises at spinnerSlowdownSpeed per second while pitch
		// tracks the speed ratio; for example, a target of 1 at rate 0.5 takes 2 s.
		spinnerSpinSpeed = 0;
		while (spinnerSpinSpeed < startingSpinSpeed)
		{
			audio.pitch = spinnerSpinSpeed / startingSpinSpeed;
			spinnerSpinSpeed = spinnerSpinSpeed + Time.deltaTime * spinnerSlowdownSpeed;
			yield return null;
		}

		// The last step can overshoot, so speed and pitch snap to exact values.
		spinnerSpinSpeed = startingSpinSpeed;
		audio.pitch = 1;

		// Wait until StopSpinner is called
		while (stopTheSpinner == false)
		{
			yield return null;
		}

		// Decrease spin speed until it hits 0
		while (spinnerSpinSpeed > 0)
		{
			audio.pitch = spinnerSpinSpeed / startingSpinSpeed;
			spinnerSpinSpeed = spinnerSpinSpeed - Time.deltaTime * spinnerSlowdownSpeed;
			yield return null;
		}

		// The last decrement can leave the speed negative.
		spinnerSpinSpeed = 0;
		audio.pitch = 0;

		foreach (GameObject go in fadeInObjects)
		{
			TweenAlpha.Begin(go, 0.5f, 0f);
		}

		yield return new WaitForSeconds(0.5f);

		stopSpinnerButton.SetActive (false);
		randomTitlesSpinning.SetActive(false);

		bgMusic.Stop ();
		bgMusic.clip = oldSong;
		bgMusic.Play();

		isTransferring = false;
		// With a share of 0.4, a needle stopping at 0.3 counts as captured and one stopping at
		// 0.55 counts as escaped.
		if (needleSpinPercentage < transferPercentage)
		{
			// Captured
			NGUITools.PlaySound (capturedSound);
			GameController.instance.GameOver (true);
			// Deactivating the object also ends this coroutine.
			this.gameObject.SetActive (false);
		}
		else
		{
			// Escaped
			NGUITools.PlaySound (escapedSound);
			GameController.instance.attemptsToCatch ++;
			newClueButton.SetActive (true);
			randomTitlesEscaped.SetActive (true);

			yield return null;

			foreach (GameObject go in fadeInObjects2)
			{
				TweenAlpha.Begin(go, 0.5f, 1f);
			}

			// Wait until they hit new Clue button
			while (getNewClue == false)
			{
				yield return null;
			}
			// Cleared so a later escape waits for a fresh press.
			getNewClue = false;
			GameController.instance.phoneObject.PhoneOn();
			this.gameObject.SetActive (false);
		}
	}

	void GetNewClue()
	{
		// Releases the wait loop in the escape branch of TransferCatch.
		getNewClue = true;
	}
}
