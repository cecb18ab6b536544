/*
 * Drives the explore scene's unlock button and purchase menu, and its camera mode that captures,
 * saves and posts pictures. DemoTracked, CameraMode and Pictured build the starting states by
 * chaining commands. Preview reads the captured texture, and PostFailed checks the common end of a
 * failed post. The tests that change the owned product or the screen size set it back in a finally
 * block, so later tests start unchanged.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>The explore scene after the billing start, a demo sheet in view.</summary>
	static Harness DemoTracked()
	{
		return new Harness("ExploreMode").Run("wait 0.2", "track DemoSheet");
	}

	[Fact]
	public void TheUnlockButtonTakesClicksOnlyWhileADemoSheetIsTrackedAndGoesOnceUnlocked()
	{
		// Before a demo sheet is tracked the click does nothing, and the button's collider and
		// sprite stay off.
		Harness h = new Harness("ExploreMode").Run("wait 0.2", "click UnlockFullModeButton");
		Assert.False(h.Get<Collider>("UnlockFullModeButton").enabled);
		Assert.False(h.Get<UISprite>("UnlockFullModeButton").enabled);
		Assert.False(h.Shown("FullModePurchaseMenu"));

		h.Run("track DemoSheet", "click UnlockFullModeButton");
		Assert.True(h.Get<UILabel>("UnlockFullModeButton/Label").enabled);
		Assert.True(h.Shown("FullModePurchaseMenu"));
		// Losing the sheet turns the collider off again.
		h.Run("click CancelButton", "lose DemoSheet");
		Assert.False(h.Shown("FullModePurchaseMenu"));
		Assert.False(h.Get<Collider>("UnlockFullModeButton").enabled);

		// Tracking the full map hides the button altogether.
		h.Run("track Map_Full");
		Assert.False(h.Shown("UnlockFullModeButton"));
		h.NoErrors();
	}

	[Fact]
	public void ARefusedPurchaseOrAFailedRestoreKeepsTheExploreMenuOpen()
	{
		// The purchase is refused; dismissing the alert closes IAPMenu but leaves the purchase
		// menu up.
		Harness h = DemoTracked().Run("click UnlockFullModeButton", "click BuyButton", "wait 0.2");
		Assert.True(h.Shown("AlertPurchaseFail"));
		h.Run("click AlertPurchaseFailOK");
		Assert.False(h.Shown("IAPMenu"));
		Assert.True(h.Shown("FullModePurchaseMenu"));

		h.Run("click RestoreButton", "wait 0.2", "click AlertPurchaseNotFoundOK");
		Assert.True(h.Shown("FullModePurchaseMenu"));
		// After the failed restore the unlock button still takes clicks and nothing is unlocked.
		Assert.True(h.Get<Collider>("UnlockFullModeButton").enabled);
		Assert.False(IAPHandler.isFullModeUnlocked);
		h.NoErrors();
	}

	[Fact]
	public void RestoringAnOwnedProductClosesTheExploreMenuAndTheUnlockButton()
	{
		Harness h = DemoTracked().Run("click UnlockFullModeButton");
		// The harness's fresh start does not clear this owned flag, so the finally block clears it
		// for the tests that follow.
		GoogleIAB.SetOwnedInTest(IAPHandler.FULL_MODE_UNLOCK, true);
		try
		{
			h.Run("click RestoreButton", "wait 0.2");
			Assert.True(h.Shown("AlertPurchaseRestored"));
			Assert.True(IAPHandler.isFullModeUnlocked);
			h.Run("click AlertPurchaseRestoredOK");
			Assert.False(h.Shown("FullModePurchaseMenu"));
			Assert.False(h.Shown("UnlockFullModeButton"));
			h.NoErrors();
		}
		finally
		{
			GoogleIAB.SetOwnedInTest(IAPHandler.FULL_MODE_UNLOCK, false);
		}
	}

	/// <summary>The viewer's camera mode over a tracked map, where the shutter button is.</summary>
	static Harness CameraMode()
	{
		// Tracking the map, dismissing its OK prompt, picking a place and zooming in reach the
		// view that has the camera button.
		return new Harness("ExploreMode").Run("track Map_Full", "click OKButton", "tap Everest", "wait 0.1", "click ZoomButton", "click CameraButton");
	}

	static Harness Pictured() { return CameraMode().Run("click TakePictureButton", "wait 1.1"); }

	static Texture2D Preview(Harness h) { return (Texture2D)h.Get<Renderer>("Preview").material.mainTexture; }

	/// <summary>The stand-in said why, the pending prompt went and the failed prompt shows.</summary>
	static void PostFailed(Harness h, string said)
	{
		Assert.True(h.Printed(said));
		Assert.False(h.Shown("SavePending"));
		Assert.True(h.Shown("SaveFailed"));
	}

	[Fact]
	public void APictureIsCapturedWithoutTheInterfaceSavedByNumberShownInThePreviewAndCounted()
	{
		Harness h = CameraMode();
		Camera ui = h.Get<Camera>("UICamera");
		bool interfaceInCapture = true;
		Action<string> say = Runtime.output;
		// Wraps the output so that, at the line reporting the capture, it records whether the UI
		// camera was on, then passes each line on.
		Runtime.output = line => { if (line.Contains("Screen captured")) interfaceInCapture = ui.enabled; say(line); };
		h.Run("click TakePictureButton");
		Assert.True(h.Shown("ImageProcessing"));
		Assert.True(h.Printed("Sound: plays Shutter"));
		// The index is counted as soon as the shutter is clicked, before processing ends.
		Assert.Equal(1, PlayerPrefs.GetInt("ssIndex"));

		h.Run("wait 1.1");
		// The UI camera was off during the capture and is back on afterwards.
		Assert.False(interfaceInCapture);
		Assert.True(ui.enabled);
		// On the 1280 by 720 screen, the 100 by 60 watermark at 1160,640 ends 20 pixels short of
		// each edge: 1160 + 100 = 1260 and 640 + 60 = 700.
		Assert.True(h.Printed("Draws Watermark at 1160,640 size 100x60"));
		// Index 1 gives the number 001 in the file name.
		Assert.True(File.Exists(Path.Combine(h.DataPath, "DorviviaScreenshot001.png")));
		Assert.Equal(1280, Preview(h).width);
		// The picture panel sits at y 0 while shown and moves to 1200 once closed.
		Assert.Equal(0f, h.Find("PicturePanel").transform.localPosition.y);
		Assert.False(h.Shown("ImageProcessing"));

		h.Run("click SaveLocalButton", "click ClosePictureButton", "wait 1.1");
		Assert.False(h.Shown("SaveSuccessful"));
		Assert.Equal(1200f, h.Find("PicturePanel").transform.localPosition.y);

		// The second picture raises the count shown under the extras to 2.
		h.Run("click TakePictureButton", "wait 1.1", "click ClosePictureButton", "wait 1.1", "click BackButton", "click BackButton", "click ExtrasButton");
		Assert.Equal("2", h.Text("PicturesTaken"));
		h.NoErrors();
	}

	[Fact]
	public void ThePreviewTurnsAndSwapsItsSizesWhenTheScreenTurns()
	{
		Harness h = new Harness("ExploreMode");
		ResizeByScreen size = h.Get<ResizeByScreen>("Preview");
		Assert.Equal(0.075f, size.percentWidth);
		try
		{
			h.Run("screen 720 1280");
			// Turning the screen upright rotates the preview and swaps the size factors: 0.075
			// becomes about 0.1333 wide and about 0.0422 high.
			Assert.True(Quaternion.Angle(Quaternion.Euler(0f, -90f, 90f), h.Find("Preview").transform.localRotation) < 0.01f);
			Assert.Equal(0.075f * 1280 / 720, size.percentWidth, 4);
			Assert.Equal(0.075f * 720 / 1280, size.percentHeight, 4);
		}
		finally
		{
			// Screen size is static, so it is set back to the landscape size the other tests use.
			Screen.width = 1280;
			Screen.height = 720;
		}
	}

	[Fact]
	public void SavingPutsThePictureInTheGallery()
	{
		Harness h = Pictured().Run("click SaveLocalButton");
		Assert.True(h.Shown("SaveSuccessful"));
		Assert.True(File.Exists(Path.Combine(h.DataPath, "Gallery", "DorviviaScreenshot001.png")));
		h.NoErrors();
	}

	[Fact]
	public void PostingLogsInAsksToPublishPostsTheJpegAndOpensThePostAndASecondPostReusesTheSession()
	{
		Harness h = Pictured().Run("click SaveFacebookButton");
		// The pending prompt shows at once, and the post completes within 0.3 seconds.
		Assert.True(h.Shown("SavePending"));
		h.Run("wait 0.3");
		Assert.True(h.Printed("Facebook: ask for publish_actions"));
		Assert.True(h.Printed("\"TAKEN WITH GENERICPOPARTITLE3D\""));
		Assert.True(h.Printed("Web view: https://facebook.com/"));
		// Split on '/', the web-view line has the post id at index 3, after the scheme, an empty
		// part and the host.
		string id = h.Lines.FindLast(l => l.Contains("Web view")).Split('/')[3];
		// The posted file must equal the preview encoded as JPEG at quality 100.
		Assert.Equal(new JPGEncoder(Preview(h), 100).GetBytes(), File.ReadAllBytes(Path.Combine(h.DataPath, "Facebook", id + ".jpg")));
		Assert.False(h.Shown("SavePending"));

		// Clearing the lines makes the checks below see only the second post, which does not log
		// in again.
		h.Lines.Clear();
		h.Run("click SaveFacebookButton", "wait 0.3");
		Assert.False(h.Printed("Facebook: login"));
		Assert.True(h.Printed("Web view: https://facebook.com/"));
		h.NoErrors();
	}

	[Fact]
	public void NoNetworkOrAFailedLoginShowsTheFailedPrompt()
	{
		// With the network off before the click, the failed prompt shows without any login
		// attempt.
		Harness h = Pictured().Run("network off", "click SaveFacebookButton");
		Assert.True(h.Shown("SaveFailed"));
		Assert.False(h.Printed("Facebook: login"));

		h.Run("click ClosePictureButton", "network on");
		// The click without the frame that a click command runs, so the network goes before the answer.
		h.Find("SaveFacebookButton").SendMessage("OnClick");
		// The network drops before the login answer arrives, so the login fails.
		h.Run("network off");
		PostFailed(h, "Facebook: login failed");
		h.NoErrors();
	}

	[Fact]
	public void AFailedReauthorizationOrAPostAnsweredWithAMessageShowsTheFailedPrompt()
	{
		// Dropping the network right after the click makes the permission request fail.
		Harness h = Pictured().Run("click SaveFacebookButton", "network off");
		PostFailed(h, "Facebook: permissions not granted");

		// The first post here succeeds; the second loses the network, and its answer carries the
		// error message.
		h.Run("click ClosePictureButton", "network on", "click SaveFacebookButton", "wait 0.3", "click SaveFacebookButton", "network off");
		PostFailed(h, "log: err: No network connection");
		h.NoErrors();
	}
}
