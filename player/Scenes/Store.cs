// The purchase handler with its local menu and alerts, in every scene that sells the full mode,
// and the main menu's purchase menu.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>IAPHandler on its own object, its hidden local menu holding one hidden alert a result, each with its button.</summary>
	static IAPHandler Store(GameObject root)
	{
		GameObject handler = Obj("IAPHandler");
		IAPHandler store = Add<IAPHandler>(handler);
		GameObject menu = Hidden(Obj("IAPMenu", root));
		store.mLocalMenu = menu;
		store.alertProcessing = Alert(menu, "AlertProcessing", "PROCESSING...", null, null);
		store.alertCheckingPurchase = Alert(menu, "AlertCheckingPurchase", "CHECKING YOUR PURCHASES...", null, null);
		store.alertCannotPurchase = Alert(menu, "AlertCannotPurchase", "PURCHASES ARE NOT AVAILABLE NOW", handler, "ButtonOtherBad");
		store.alertPurchaseFail = Alert(menu, "AlertPurchaseFail", "THE PURCHASE FAILED", handler, "ButtonPurchaseBad");
		store.alertPurchaseCancelled = Alert(menu, "AlertPurchaseCancelled", "THE PURCHASE WAS CANCELLED", handler, "ButtonPurchaseBad");
		store.alertPurchaseSuccessful = Alert(menu, "AlertPurchaseSuccessful", "THANK YOU FOR YOUR PURCHASE!", handler, "ButtonPurchaseGood");
		store.alertPurchaseRestored = Alert(menu, "AlertPurchaseRestored", "YOUR PURCHASE IS RESTORED!", handler, "ButtonRestoreGood");
		store.alertRestoreFailed = Alert(menu, "AlertRestoreFailed", "THE RESTORE FAILED", handler, "ButtonRestoreBad");
		store.alertPurchaseNotFound = Alert(menu, "AlertPurchaseNotFound", "NO PURCHASE WAS FOUND", handler, "ButtonRestoreBad");
		store.alertStoreListFail = Alert(menu, "AlertStoreListFail", "THE STORE COULD NOT BE REACHED", handler, "ButtonOtherBad");
		return store;
	}

	static GameObject Alert(GameObject menu, string name, string text, GameObject handler, string result)
	{
		GameObject alert = Hidden(Obj(name, menu));
		Label("Message", alert, text, 0f, 40f);
		if (handler != null) Button(name + "OK", alert, handler, result, 0f, -60f);
		return alert;
	}

	/// <summary>The purchase menu that a main menu button opens: its locks and its buy, restore and cancel buttons.</summary>
	static void PurchaseMenu(GameObject root, GameObject mainMenu)
	{
		GameObject menu = Hidden(Obj("PurchaseMenu", root));
		PurchaseMenu purchase = Add<PurchaseMenu>(menu);
		purchase.mMenu = menu;
		PurchaseButtons(menu, menu);
		purchase.updateLocks = new[] { Sprite("DigitalMapLock", menu, -100f, 100f).gameObject, Sprite("CaveLock", menu, 100f, 100f).gameObject };
		Add<HideShowOnClick>(Button("FullModeButton", mainMenu, null, null, 0f, -160f)).ShowThese = new[] { menu };
	}

	/// <summary>A purchase menu's offer and its buy, restore and cancel buttons, sent to target.</summary>
	static void PurchaseButtons(GameObject menu, GameObject target)
	{
		Label("Offer", menu, "UNLOCK THE DIGITAL MAP AND THE VIRTUAL REALITY CAVE", 0f, 200f);
		Button("BuyButton", menu, target, "ButtonBuy", 0f, 0f);
		Button("RestoreButton", menu, target, "ButtonRestore", 0f, -80f);
		Button("CancelButton", menu, target, "ButtonCancel", 0f, -160f);
	}
}
