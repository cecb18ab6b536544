/*
 * Shows one unlock's progress toward maxCount from the PlayerPrefs counter chosen by mUnlockType
 * and reports whether it is unlocked; the display refreshes on enable and whenever isUnlocked is
 * read while still locked.
 */
using UnityEngine;

[System.Serializable]
public class Unlockable : MonoBehaviour
{
	public enum UnlockType { CorrectGuesses, ViewObjects}
	
	public GameObject LockSymbol;
	public UISlider progressBar;
	public UILabel progessCountLabel;
	public UnlockType mUnlockType;
	public int maxCount;
	
	private bool imUnlocked = false;
	public bool isUnlocked
	{
		get {
			// Latches: once unlocked it is not re-read, so a lowered counter won't lock it again.
			if ( imUnlocked ) return true;
			
			UpdateUnlockableStatus();
			return imUnlocked;
		}
	}
	
	void OnEnable()
	{
		UpdateUnlockableStatus();
	}
	
	void UpdateUnlockableStatus()
	{
		int knownProgress = 0;
		switch (mUnlockType)
		{
		case UnlockType.CorrectGuesses:
			knownProgress = PlayerPrefs.GetInt("QNACorrect"); 
			break;
		case UnlockType.ViewObjects:
			knownProgress = PlayerPrefs.GetInt("ObjectsViewed"); 
			break;
		}
		
		// With 3 of 10, the slider shows 0.3 and the label "3 / 10".
		float progress = (float)knownProgress / maxCount;

		if (knownProgress >= maxCount)
		{
			progessCountLabel.text = " UNLOCKED !";
			LockSymbol.SetActive(false);
			progressBar.sliderValue = 1f;
			
			imUnlocked = true;
		}
		else
		{
			progressBar.sliderValue = progress;
			progessCountLabel.text = knownProgress + " / " + maxCount;
			LockSymbol.SetActive(true);
			imUnlocked = false;
		}
	}
}
