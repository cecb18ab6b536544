/*
 * Drives the journal scene through the harness and checks pages, camera, prompts and saved
 * preferences after each step. Scene starts the level with the full-mode flag set in the harness's
 * before-start hook. That hook runs after the harness clears the static unlock state, so the value
 * chosen here is the one the scene sees. Opened builds on Scene to reach page 1. Page, Scale and
 * Cam read the book's page, an object's x scale and the scene camera, and the tests wait long
 * enough for each flip to end before asserting.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JournalTests
{
	/// <summary>The journal scene with the full mode bought or not; before runs ahead of its start.</summary>
	static Harness Scene(bool fullMode = false, Action before = null)
	{
		return new Harness("GameLevelSelect", false, () =>
		{
			// Set by reflection because the field is non-public; true removes the digital-mode
			// lock, as the full-mode test checks.
			typeof(IAPHandler).GetField("_isFullModeUnlocked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, fullMode);
			if (before != null) before();
		});
	}

	/// <summary>Lights on, journal open on its first page, camera at the journal.</summary>
	static Harness Opened(bool fullMode = false, Action before = null)
	{
		// The first tap only lights the desk and leaves page 0; the second opens the book, and 2.1
		// seconds covers the flip and camera move, ending on page 1.
		return Scene(fullMode, before).Run("tap OpenBookButton", "tap OpenBookButton", "wait 2.1");
	}

	static float Page(Harness h) { return h.Get<CustomMegaBook>("Journal").page; }

	/// <summary>
	/// Stars are hidden by shrinking them to an x scale of 0.001 rather than deactivating them, so
	/// the tests compare scales, with 1 meaning shown.
	/// </summary>
	static float Scale(Harness h, string name) { return h.Find(name).transform.localScale.x; }

	static Camera Cam(Harness h) { return h.Get<Camera>("SceneCamera"); }

	[Fact]
	public void TheDarkDeskLightsUpAndTheBookOpensOnItsFirstPage()
	{
		Harness h = Scene();
		Assert.False(h.Shown("SceneLights") || h.Shown("Journal") || h.Shown("HUD"));
		Assert.True(h.Shown("OpenBookButton"));

		h.Run("tap OpenBookButton");
		Assert.True(h.Shown("SceneLights") && h.Shown("Journal") && h.Shown("HUD"));
		Assert.True(h.Printed("Sound: plays LightClick"));
		Assert.Equal(0f, Page(h));

		// The second tap turns to page 1, hides the button and brings the camera to the journal
		// position.
		h.Run("tap OpenBookButton", "wait 2.1");
		Assert.Equal(1f, Page(h));
		Assert.False(h.Shown("OpenBookButton"));
		Assert.Equal(h.Find("CameraPosJournal").transform.position, Cam(h).transform.position);
		h.NoErrors();
	}

	[Fact]
	public void SwipesAndButtonsTurnThePagesUpToTheLastMissionAndWaitForAFlip()
	{
		Harness h = Opened();
		// Two clicks with no wait between them move only one page, from 1 to 2, because the second
		// comes while the first flip is still running.
		h.Run("click NextButton", "click NextButton", "wait 1");
		Assert.Equal(2f, Page(h));
		Assert.True(h.Shown("TableOfContents"));

		h.Run("swipe left", "wait 1");
		Assert.Equal(3f, Page(h));
		// From page 3, ten clicks would reach 13, but the book stops at 12, its last page.
		for (int i = 0; i < 10; i++) h.Run("click NextButton", "wait 0.5");
		Assert.Equal(12f, Page(h));

		h.Run("swipe right", "wait 0.5");
		Assert.Equal(11f, Page(h));
		// The contents button jumps straight back to page 2 and is hidden there.
		h.Run("click TableOfContentsButton", "wait 2");
		Assert.Equal(2f, Page(h));
		Assert.False(h.Shown("TableOfContentsButton"));
		// Back and then Escape close the book to its cover at page 0, with the camera back at the
		// desk.
		h.Run("click BackButton", "wait 1", "key Escape", "wait 2.1");
		Assert.Equal(0f, Page(h));
		Assert.True(h.Shown("OpenBookButton"));
		Assert.Equal(h.Find("CameraPosDesk").transform.position, Cam(h).transform.position);
		h.NoErrors();
	}

	[Fact]
	public void MissionPagesAndContentsShowTheStoredRatings()
	{
		// Ratings are stored before the scene starts so the pages read them on load: mission 5 has
		// two stars, mission 0 three and mission 1 none.
		Harness h = Opened(false, () => { PlayerPrefs.SetInt("Mission5Rating", 2); PlayerPrefs.SetInt("Mission0Rating", 3); });
		h.Run("click NextButton", "wait 1");
		// For a rating of 2 only TwoStars is at full scale; the other two stay at 0.001.
		Assert.Equal(new[] { 0.001f, 1f, 0.001f }, new[] { "OneStar", "TwoStars", "ThreeStars" }.Select(s => Scale(h, "Entry5/" + s)));
		Assert.Equal(1f, Scale(h, "Entry0/ThreeStars"));
		Assert.Equal(0.001f, Scale(h, "Entry1/OneStar"));

		h.Run("tap Entry5", "wait 2");
		// Entry n leads to page n plus 3, here and in the other tests, so entry 5 opens page 8.
		Assert.Equal(8f, Page(h));
		Assert.Equal(new[] { 1f, 1f, 0.001f }, new[] { "Star1", "Star2", "Star3" }.Select(s => Scale(h, s)));
		Assert.True(h.Printed("Sound: plays StarStamp"));

		h.Run("click NextButton", "wait 1");
		Assert.True(h.Shown("StarHolder"));
		// The next page shows the star holder again, but with no stored rating every star stays
		// shrunk.
		Assert.Equal(new[] { 0.001f, 0.001f, 0.001f }, new[] { "Star1", "Star2", "Star3" }.Select(s => Scale(h, s)));
	}

	[Fact]
	public void BackOnTheCoverAsksBeforeQuittingToTheMenu()
	{
		// On page 0 Back shows the quit prompt instead of closing the book.
		Harness h = Scene().Run("tap OpenBookButton", "click BackButton", "wait 1");
		Assert.True(h.Shown("QuitPrompt"));
		// NextButton pressed while the prompt is up leaves the page at 0.
		h.Run("click NextButton", "wait 1");
		Assert.Equal(0f, Page(h));

		h.Run("click NoQuit", "wait 1");
		Assert.False(h.Shown("QuitPrompt"));
		// Two frames after YesQuit the menu scene is loaded.
		h.Run("click MenuButton", "wait 1", "click YesQuit", "frames 2");
		Assert.Equal("mainQ", Application.loadedLevelName);
		h.NoErrors();
	}

	[Fact]
	public void AMissionGoesThroughItsCluesAndTheLockedModePageToTheGame()
	{
		// On mission 5 the clues start on page 18 and StartMissionButton then goes to 23. Only
		// this mission shows the white-noise button, as the mission 2 test checks.
		Harness h = Opened().Run("click NextButton", "wait 1", "tap Entry5", "wait 2", "tap StartCluesButton", "wait 1");
		Assert.Equal(18f, Page(h));
		Assert.True(h.Shown("PlayWhiteNoiseButton"));
		h.Run("tap PlayWhiteNoiseButton", "tap StartMissionButton", "wait 1");
		Assert.True(h.Printed("Sound: PlayWhiteNoiseButton plays WhiteNoise"));
		Assert.Equal(23f, Page(h));
		Assert.True(h.Shown("DigitalModeLock"));

		// Without the full mode the digital button only brings up the unlock prompt, and choosing
		// AR instead ends on page 24.
		h.Run("tap StartDigitalButton");
		Assert.True(h.Shown("UnlockPrompt"));
		h.Run("swipe left", "click PlayARInstead", "wait 1");
		Assert.False(h.Shown("UnlockPrompt"));
		Assert.Equal(24f, Page(h));
		Assert.True(h.Shown("ARInstructions"));

		// One frame after the final start button, the mission number and the AR choice (0) are
		// saved. The loading screen then shows only the fifth of the seven photos.
		h.Run("tap StartGameFinalButton", "frames 1");
		Assert.Equal(5, PlayerPrefs.GetInt("GameMission"));
		Assert.Equal(0, PlayerPrefs.GetInt("StartDigitalMode"));
		Assert.Equal("Mission 5: follow the plane and find where it lands.", h.Text("LoadingText"));
		Assert.Equal(new[] { "LoadingPhoto5" }, Enumerable.Range(0, 7).Select(i => "LoadingPhoto" + i).Where(h.Shown));
		Assert.False(h.Shown("Journal"));
		h.Run("wait 2");
		Assert.Equal("GameMode", Application.loadedLevelName);
		h.NoErrors();
	}

	[Fact]
	public void WithTheFullModeDigitalIsOpenAndBackReturnsAlongTheMission()
	{
		// The clue page is the mission number plus 13 (5 gives 18, 2 gives 15), and from there
		// NextButton reaches the shared page 23.
		Harness h = Opened(true).Run("click NextButton", "wait 1", "tap Entry2", "wait 2", "tap StartCluesButton", "wait 1");
		Assert.False(h.Shown("PlayWhiteNoiseButton"));
		h.Run("click NextButton", "wait 1");
		Assert.Equal(23f, Page(h));
		Assert.False(h.Shown("DigitalModeLock"));

		// With the lock gone, the digital button turns straight to page 25.
		h.Run("tap StartDigitalButton", "wait 1");
		Assert.Equal(25f, Page(h));
		Assert.True(h.Shown("DigitalInstructions"));
		// Back retraces the route taken: 25 to 23, then to the clue page 15, then to mission 2's
		// page 5.
		h.Run("click BackButton", "wait 1", "click BackButton", "wait 1");
		Assert.Equal(15f, Page(h));
		h.Run("click BackButton", "wait 1");
		Assert.Equal(5f, Page(h));

		// Walking the route forward again and confirming on the digital page saves mission 2 with
		// digital mode 1.
		h.Run("tap StartCluesButton", "wait 1", "tap StartMissionButton", "wait 1", "tap StartDigitalButton", "wait 1", "click NextButton", "frames 1");
		Assert.Equal(2, PlayerPrefs.GetInt("GameMission"));
		Assert.Equal(1, PlayerPrefs.GetInt("StartDigitalMode"));
		h.NoErrors();
	}

	[Fact]
	public void AStoredNextMissionOpensStraightOnItAndIsCleared()
	{
		// A stored mission skips the intro: the swipe opens the book at page 1, and three seconds
		// later it turns by itself to page 7, which is mission 4 plus 3.
		Harness h = Scene(false, () => PlayerPrefs.SetInt("NextJournalMission", 4)).Run("swipe left", "wait 1.5");
		Assert.False(h.Shown("IntroScreen") || h.Shown("StartHint"));
		Assert.True(h.Shown("Journal"));
		Assert.Equal(1f, Page(h));
		h.Run("wait 3");
		Assert.Equal(7f, Page(h));
		// The key is reset to 0 rather than deleted; a deleted key would return the -1 default.
		Assert.Equal(0, PlayerPrefs.GetInt("NextJournalMission", -1));

		// For a stored 12 the book stops at page 3 instead of a mission page.
		h = Scene(false, () => PlayerPrefs.SetInt("NextJournalMission", 12)).Run("wait 4");
		Assert.Equal(3f, Page(h));
	}

	[Fact]
	public void ThePhotoAndTextZoomAndThePinchZoomsAndPansWithoutTurningPages()
	{
		// While the zoomed photo is up, the swipe leaves the page at 6.
		Harness h = Opened().Run("click NextButton", "wait 1", "tap Entry3", "wait 1.5", "tap ZoomPhotoButton", "swipe left");
		Assert.Equal(new[] { "ZoomPhoto3" }, Enumerable.Range(0, 7).Select(i => "ZoomPhoto" + i).Where(h.Shown));
		Assert.Equal(6f, Page(h));
		// A tap at the centre of the 1280 by 720 screen closes the photo.
		h.Run("tap 640 360");
		Assert.False(h.Shown("ZoomPhotoHolder"));

		h.Run("tap ZoomTextButton", "swipe left");
		Assert.Equal(new[] { "ZoomText3" }, Enumerable.Range(0, 7).Select(i => "ZoomText" + i).Where(h.Shown));
		// A negative pinch at the default 60 degrees leaves the field of view at 60.
		h.Run("click CloseZoomText", "pinch -90");
		Assert.False(h.Shown("ZoomTextHolder"));
		Assert.Equal(60f, Cam(h).fieldOfView);

		// A pinch of 600 narrows the view to about 40 degrees. A pinch of 2000 stops at the
		// 30-degree limit, and a swipe made while zoomed turns no page.
		h.Run("pinch 600");
		Assert.Equal(40f, Cam(h).fieldOfView, 1);
		h.Run("pinch 2000", "swipe left", "wait 1");
		Assert.Equal(30f, Cam(h).fieldOfView);
		Assert.Equal(6f, Page(h));
		Assert.Equal(0.68f, Cam(h).transform.position.x, 2);
		// While zoomed, a drag pans the camera instead of turning a page.
		h.Run("drag 1200 100 100 700");
		Assert.Equal(new Vector3(1f, 1.2f, -1f), Cam(h).transform.position);

		// Turning the page resets the view to 60 degrees and the camera to the journal position.
		h.Run("click NextButton", "wait 1");
		Assert.Equal(7f, Page(h));
		Assert.Equal(60f, Cam(h).fieldOfView);
		Assert.Equal(h.Find("CameraPosJournal").transform.position, Cam(h).transform.position);
	}

	[Fact]
	public void TheLampSwitchesItsLightAndTheSpeakerItsMusic()
	{
		// The two taps leave the lamp light off. The lamp and the speaker switch independently,
		// the speaker between volume 0 and 0.25.
		Harness h = Scene().Run("tap DeskLamp", "tap DeskLamp");
		Assert.False(h.Get<Light>("LampLight").enabled);
		Assert.True(h.Printed("Sound: plays LampClick"));
		h.Run("tap Speaker");
		Assert.Equal(0f, h.Get<AudioSource>("Speaker").volume);
		h.Run("tap Speaker", "tap DeskLamp");
		Assert.Equal(0.25f, h.Get<AudioSource>("Speaker").volume);
		Assert.True(h.Get<Light>("LampLight").enabled);
	}

	[Fact]
	public void ATickedHelpPageStaysAwayWhenTheJournalOpensOnTheNextMission()
	{
		// The help page is closed with its tick set, then mission 0 is played through AR until
		// GameMode loads.
		Harness h = Opened().Run("click DontShowHelpAgain", "click CloseHelp", "click NextButton", "wait 1", "tap Entry0", "wait 1",
			"tap StartCluesButton", "wait 1", "tap StartMissionButton", "wait 1", "tap StartARButton", "wait 1", "tap StartGameFinalButton", "wait 2");
		Assert.Equal("GameMode", Application.loadedLevelName);
		// Set after GameMode has loaded, so the reloaded journal opens on mission 1's page 4.
		PlayerPrefs.SetInt("NextJournalMission", 1);
		h.Run("load GameLevelSelect", "wait 4");
		Assert.Equal(4f, Page(h));
		Assert.False(h.Shown("HelpPage"));
		Assert.True(h.Shown("SwipeHint"));
		Assert.Equal(1, PlayerPrefs.GetInt("DontShowHelpAgain"));
	}
}
