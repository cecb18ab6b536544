/*
 * Drives the full-mode unlock menu through IAPHandler. Buy and restore each subscribe a handler
 * that removes itself when the result arrives. On success the handler hides every lock object and
 * closes the menu. Enabling the menu syncs the locks with the stored unlock state.
 */
using UnityEngine;

public class PurchaseMenu : MonoBehaviour {
	
	//***	Public Variables	***
	public GameObject mMenu;
	public GameObject[] updateLocks;
	//**************************
	
	void Awake () {
		
	}

	void OnEnable() {
		ManualUpdateLocks();
	}
	
	void ButtonCancel() {
		mMenu.SetActive(false);
	}
	
	void ButtonBuy() {
		// The handler is attached before the request, so a result raised during MakePurchase is
		// still received.
		IAPHandler.OnPurchaseFinished += HandleIAPHandlerOnPurchaseFinished;
		IAPHandler.MakePurchase(IAPHandler.FULL_MODE_UNLOCK);
	}
	
	void HandleIAPHandlerOnPurchaseFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnPurchaseFinished -= HandleIAPHandlerOnPurchaseFinished;
		
		if(wasSuccessful) {
			foreach(GameObject go in updateLocks)
				go.SetActive(false);
			mMenu.SetActive(false);
		}
	}
	
	void ButtonRestore() {
		IAPHandler.OnRestoreFinished += HandleIAPHandlerOnRestoreFinished;
		IAPHandler.RestorePurchase(IAPHandler.FULL_MODE_UNLOCK);
	}

	void HandleIAPHandlerOnRestoreFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnRestoreFinished -= HandleIAPHandlerOnRestoreFinished;
		
		if(wasSuccessful) {
			foreach(GameObject go in updateLocks)
				go.SetActive(false);
			mMenu.SetActive(false);
		}
	}
	
	void ManualUpdateLocks() {
		if(IAPHandler.isFullModeUnlocked) {
			foreach(GameObject go in updateLocks)
				go.SetActive(false);	
		} else {
			foreach(GameObject go in updateLocks)
				go.SetActive(true);	
		}
	}
	
	/// <summary>
	/// Calls IAPHandler.UNLOCKALL and hides the locks, leaving the menu open.
	/// </summary>
	void SecretUnlockEverythingButton() {
		IAPHandler.UNLOCKALL();
		foreach(GameObject go in updateLocks)
			go.SetActive(false);
	}
}
