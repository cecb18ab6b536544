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
		Harness h = new Harness("ExploreMode").Run("wait 0.2", "click UnlockFullModeButton");
		Assert.False(h.Get<Collider>("UnlockFullModeButton").enabled);
		Assert.False(h.Get<UISprite>("UnlockFullModeButton").enabled);
		Assert.False(h.Shown("FullModePurchaseMenu"));

		h.Run("track DemoSheet", "click UnlockFullModeButton");
		Assert.True(h.Get<UILabel>("UnlockFullModeButton/Label").enabled);
		Assert.True(h.Shown("FullModePurchaseMenu"));
		h.Run("click CancelButton", "lose DemoSheet");
		Assert.False(h.Shown("FullModePurchaseMenu"));
		Assert.False(h.Get<Collider>("UnlockFullModeButton").enabled);

		h.Run("track Map_Full");
		Assert.False(h.Shown("UnlockFullModeButton"));
		h.NoErrors();
	}

	[Fact]
	public void ARefusedPurchaseOrAFailedRestoreKeepsTheExploreMenuOpen()
	{
		Harness h = DemoTracked().Run("click UnlockFullModeButton", "click BuyButton", "wait 0.2");
		Assert.True(h.Shown("AlertPurchaseFail"));
		h.Run("click AlertPurchaseFailOK");
		Assert.False(h.Shown("IAPMenu"));
		Assert.True(h.Shown("FullModePurchaseMenu"));

		h.Run("click RestoreButton", "wait 0.2", "click AlertPurchaseNotFoundOK");
		Assert.True(h.Shown("FullModePurchaseMenu"));
		Assert.True(h.Get<Collider>("UnlockFullModeButton").enabled);
		Assert.False(IAPHandler.isFullModeUnlocked);
		h.NoErrors();
	}

	[Fact]
	public void RestoringAnOwnedProductClosesTheExploreMenuAndTheUnlockButton()
	{
		Harness h = DemoTracked().Run("click UnlockFullModeButton");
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
}
