/*
 * Works the main menu's store: buying, restoring and the unlock-all switch, checking the alerts,
 * the locks and the saved flags. MenuOpen waits 0.2 seconds before opening the purchase menu, and
 * each test starts from there or from no scene.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
	static Harness MenuOpen()
	{
		return new Harness("mainQ").Run("wait 0.2", "click FullModeButton");
	}

	[Fact]
	public void BuyingIsRefusedAsUnpaidAndTheMenuStaysOpenWithItsLocks()
	{
		Harness h = MenuOpen().Run("click BuyButton");
		Assert.True(h.Shown("AlertProcessing"));
		h.Run("wait 0.2");

		// Either refusal alert is accepted; in both cases nothing is unlocked.
		Assert.True(h.Shown("AlertPurchaseFail") || h.Shown("AlertPurchaseCancelled"));
		Assert.False(IAPHandler.isFullModeUnlocked);
		h.Run("click AlertPurchaseFailOK");
		Assert.False(h.Shown("IAPMenu"));
		Assert.True(h.Shown("PurchaseMenu"));
		Assert.True(h.Shown("DigitalMapLock"));
	}

	[Fact]
	public void WithNoNetworkThePurchaseCannotBeMade()
	{
		// Without a network the cannot-purchase alert comes within two frames, and the processing
		// alert never shows.
		Harness h = MenuOpen().Run("network off", "click BuyButton", "frames 2");

		Assert.True(h.Shown("AlertCannotPurchase"));
		Assert.False(h.Shown("AlertProcessing"));
		h.Run("click AlertCannotPurchaseOK");
		Assert.False(h.Shown("IAPMenu"));
		Assert.True(h.Shown("PurchaseMenu"));
	}

	[Fact]
	public void RestoringWithNothingOwnedFindsNoPurchase()
	{
		Harness h = MenuOpen().Run("click RestoreButton");
		Assert.True(h.Shown("AlertCheckingPurchase"));
		h.Run("wait 0.2");

		Assert.True(h.Shown("AlertPurchaseNotFound"));
		h.Run("click AlertPurchaseNotFoundOK");
		Assert.True(h.Shown("PurchaseMenu"));
	}

	[Fact]
	public void RestoringAnOwnedProductUnlocksItAndHidesTheLocks()
	{
		Harness h = MenuOpen();
		GoogleIAB.SetOwnedInTest(IAPHandler.FULL_MODE_UNLOCK, true);
		try
		{
			h.Run("click RestoreButton", "wait 0.2");
			Assert.True(h.Shown("AlertPurchaseRestored"));
			Assert.True(IAPHandler.isFullModeUnlocked);
			// A restore saves the unlock under UNLOCK_ followed by the product id.
			Assert.Equal(1, PlayerPrefs.GetInt("UNLOCK_" + IAPHandler.FULL_MODE_UNLOCK));
			h.Run("click AlertPurchaseRestoredOK");
			Assert.False(h.Shown("PurchaseMenu"));
			h.Run("click FullModeButton");
			// Reopening the menu shows the digital map without its lock.
			Assert.False(h.Shown("DigitalMapLock"));
		}
		finally
		{
			GoogleIAB.SetOwnedInTest(IAPHandler.FULL_MODE_UNLOCK, false);
		}
	}

	[Fact]
	public void UnlockAllAndNevermindSetAndClearTheSavedFlag()
	{
		Harness h = new Harness("");
		// UNLOCKALL also unlocks the VR mode, and NEVERMIND clears it again. The saved flag is
		// read each time after Runtime.Reset.
		IAPHandler.UNLOCKALL();
		Assert.True(IAPHandler.isVRModeUnlocked);
		Runtime.Reset();
		Assert.Equal(1, PlayerPrefs.GetInt("UNLOCKALL"));
		IAPHandler.NEVERMIND();
		Assert.False(IAPHandler.isVRModeUnlocked);
		Runtime.Reset();
		Assert.Equal(0, PlayerPrefs.GetInt("UNLOCKALL"));
	}
}
