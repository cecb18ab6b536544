/*
 * Opens and closes the purchase menu and starts a purchase or restore through IAPHandler, closing
 * the menu only when the result reports success.
 */
using UnityEngine;

public class FullModePurchaseMenu : MonoBehaviour {
	public GameObject mMenu;
	
	void Awake() {
	}
	
	void OpenPurchaseMenu() {
		mMenu.SetActive(true);
	}
	
	void ButtonCancel() {
		mMenu.SetActive(false);
	}
	
	void ButtonBuy() {
	    IAPHandler.MakePurchase("com.telranix.wonderschart.fullmodeunlock");
		
		// The handler removes itself on the first finished callback, so each press listens for one
		// result; a failure leaves the menu open.
		IAPHandler.OnPurchaseFinished += HandleIAPHandlerOnPurchaseFinished;
	}

	void HandleIAPHandlerOnPurchaseFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnPurchaseFinished -= HandleIAPHandlerOnPurchaseFinished;
		
		if (wasSuccessful) {
			mMenu.SetActive(false);
		}
	}
	
	void ButtonRestore() {
		IAPHandler.RestorePurchase("com.telranix.wonderschart.fullmodeunlock");
		
		IAPHandler.OnRestoreFinished += HandleIAPHandlerOnRestoreFinished;
	}
	
	void HandleIAPHandlerOnRestoreFinished (bool wasSuccessful, string productID)
	{
		IAPHandler.OnRestoreFinished -= HandleIAPHandlerOnRestoreFinished;
	
		if (wasSuccessful) {
			mMenu.SetActive(false);
		}
	}
}
