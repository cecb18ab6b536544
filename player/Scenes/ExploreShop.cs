// Scene ExploreMode, its shop: the purchase handler with its alerts beside the full mode purchase
// menu, and the button that opens that menu while a demo sheet is tracked.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// IAPHandler with its local menu and alerts; FullModePurchaseMenu on a shown holder (messages
	/// reach no hidden object) with its hidden menu of buy, restore and cancel; UnlockFullModeButton
	/// at the top of the explore interface.
	/// </summary>
	static void ExploreStore(MainController main, GameObject root)
	{
		Store(root);
		GameObject holder = Obj("FullModePurchase", root);
		GameObject menu = Hidden(Obj("FullModePurchaseMenu", holder));
		Add<FullModePurchaseMenu>(holder).mMenu = menu;
		PurchaseButtons(menu, holder);
		GameObject unlock = Button("UnlockFullModeButton", main.ExploreModeUI, holder, "OpenPurchaseMenu", 0f, 300f);
		Add<UnlockFullModeButton>(unlock);
		unlock.GetComponentInChildren<UILabel>().text = "UNLOCK FULL MODE";
	}
}
