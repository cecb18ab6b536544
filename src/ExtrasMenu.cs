/*
 * Shows play statistics read from PlayerPrefs and slides the panel between local y 0 (open) and
 * -1200 (closed). Stats refresh on enable and before each opening, and children are told to
 * recheck unlockables.
 */
using UnityEngine;

public class ExtrasMenu : MonoBehaviour {
	
	public UILabel ObjectsViewed;
	public UILabel PicturesTaken;
	public UILabel TotalQA;
	public UILabel UniqueQA;
	public UILabel TotalGuesses;
	public UILabel CorrectGuesses;

	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable() {
		//Update our labels
		UpdateStats();
	}
	
	void OnDisable() {
		// Snapping closed on disable means the next toggle opens the panel.
		transform.localPosition = transform.localPosition.WithY(-1200);
	}
	
	void UpdateStats() {
		UnityEngine.Debug.Log("Updating stats...");
		
		// GetInt returns 0 for keys never saved.
		ObjectsViewed.text = "" + PlayerPrefs.GetInt("ObjectsViewed");
		PicturesTaken.text = "" + PlayerPrefs.GetInt("ssIndex");
		
		TotalQA.text = "" + PlayerPrefs.GetInt("TotalQA");
		UniqueQA.text = "" + PlayerPrefs.GetInt("UniqueQA") + " / " + QuestionList.PQLength;
		
		TotalGuesses.text = "" + PlayerPrefs.GetInt("TotalGuesses");
		CorrectGuesses.text = "" + PlayerPrefs.GetInt("QNACorrect");
		
		BroadcastMessage("UpdateUnlockableStatus");
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void ToggleExtrasMenu() {
		// The open test compares the whole position with zero, so x and z must also be 0.
		if (transform.localPosition == Vector3.zero) {
			iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition.WithY(-1200), "islocal", true));
		} else if (transform.localPosition.y == -1200) {
			UpdateStats();
			iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition.WithY(0), "islocal", true));
		} else {
			// A toggle during a slide stops the tween and snaps closed.
			iTween.Stop(gameObject);
			transform.localPosition = transform.localPosition.WithY(-1200);
		}
	}
}
