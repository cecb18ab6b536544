// Scene ExploreMode, its shop and its pictures: the purchase handler with its alerts beside the
// full mode purchase menu, and the button that opens that menu while a demo sheet is tracked; the
// picture sharing with its shutter button in the viewer's camera mode and its preview panel.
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

	/// <summary>
	/// SocialController; the processing prompt; the preview panel above the screen (y 1200) holding
	/// SocialPictureSharing, the preview, its prompts and its buttons; the shutter button among the
	/// viewer's camera mode buttons.
	/// </summary>
	static void ExplorePictures(MainController main, GameObject root)
	{
		Add<SocialController>(Obj("SocialController"));
		GameObject panel = Obj("PicturePanel", root, 0f, 1200f);
		SocialPictureSharing sharing = Add<SocialPictureSharing>(panel);
		sharing.imageProcessing = Hidden(Label("ImageProcessing", root, "PROCESSING...").gameObject);
		sharing.shutterSound = new AudioClip("Shutter", 0.5f);
		sharing.watermark = new Texture2D(100, 60) { name = "Watermark" };

		GameObject preview = Marker("Preview", panel, 0f, 50f);
		preview.transform.localRotation = Quaternion.Euler(90f, 180f, 0f);
		ResizeByScreen size = Add<ResizeByScreen>(preview);
		size.scaleWidth = size.scaleHeight = true;
		sharing.screenshotPreviewObject = preview;
		sharing.screenshotPreviewObjectRend = preview.GetComponent<Renderer>();

		sharing.savePending = Hidden(Label("SavePending", panel, "POSTING YOUR PICTURE...", 0f, -200f).gameObject);
		sharing.saveSuccessful = Hidden(Label("SaveSuccessful", panel, "YOUR PICTURE IS SAVED", 0f, -200f).gameObject);
		sharing.saveFailed = Hidden(Label("SaveFailed", panel, "YOUR PICTURE COULD NOT BE POSTED", 0f, -200f).gameObject);
		Button("SaveLocalButton", panel, panel, "SaveLocal", -250f, -300f);
		Button("SaveFacebookButton", panel, panel, "SaveFacebook", 0f, -300f);
		Button("ClosePictureButton", panel, panel, "ClosePrompt", 250f, -300f);
		Button("TakePictureButton", main.viewerButtonSets[2], panel, "CaptureScreenshotShowPrompt", 540f, -300f);
	}
}
