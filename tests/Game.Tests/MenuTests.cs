/*
 * Starts the loader, preloader and main menu scenes and checks the progress bars, the dataset
 * copy, menu transitions and the music across scene loads. Most tests read a value after a fixed
 * number of frames, then wait until the next scene is loaded.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheLoaderShowsItsBarFollowingTheLoadOfTheMenu()
	{
		// With no scene named, the harness passes null to Player.Start; the start button stays
		// hidden while loading.
		Harness h = new Harness();
		Assert.False(h.Shown("StartButton"));
		h.Run("frames 8");
		float midway = h.Get<UISlider>("ProgressBar").sliderValue;
		h.Run("wait 1");

		// Read after eight frames, the bar must lie between 0.1 and 0.9, showing that it follows
		// the load.
		Assert.InRange(midway, 0.1f, 0.9f);
		Assert.True(h.Printed("  ProgressBar = 1.00"));
		Assert.Equal("mainQ", Application.loadedLevelName);
		h.NoErrors();
	}

	[Fact]
	public void OnAndroidTheLoaderCopiesTheDatasetFirst()
	{
		Harness h = new Harness(android: true).Run("wait 1");

		// On Android both dataset files are copied byte for byte from streaming assets into the
		// data folder.
		foreach (string file in new[] { "MotW_Final.xml", "MotW_Final.dat" })
			Assert.Equal(File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "QCAR", file)), File.ReadAllBytes(Path.Combine(h.DataPath, "QCAR", file)));
		Assert.Equal("mainQ", Application.loadedLevelName);
	}

	[Fact]
	public void ThePreloaderSceneLoadsTheMainMenu()
	{
		Harness h = new Harness("PreloaderScene").Run("frames 8");
		Assert.True(h.Get<UISlider>("LoadingBar").sliderValue > 0f);
		h.Run("wait 1");
		Assert.Equal("mainQ", Application.loadedLevelName);
	}

	[Fact]
	public void AMenuButtonFadesTheMenuShowsTheLoadingScreenThenLoadsTheMode()
	{
		// The second click comes while the first transition runs and is ignored: only the Explore
		// loading screen appears.
		Harness h = new Harness("mainQ").Run("click ExploreButton", "click SeekAndFindButton");
		Assert.True(h.Printed("Animation: Clouds plays"));
		h.Run("wait 1");

		Assert.False(h.Shown("MainMenu"));
		Assert.True(h.Shown("ExploreLoading"));
		Assert.False(h.Shown("SeekAndFindLoading"));
		Assert.Equal(0f, h.Get<UILabel>("MainMenu/Title").alpha);
		h.Run("wait 1");
		Assert.Equal(1f, h.Get<UILabel>("ExploreLoading/Title").alpha);
		Assert.True(h.Shown("ProgressBar"));
		h.Run("wait 1");
		Assert.True(h.Printed("  ProgressBar = 1.00"));
		Assert.Equal("ExploreMode", Application.loadedLevelName);
	}

	[Fact]
	public void TheMusicStaysAloneAcrossScenesPicksAnotherTrackAndStopsInTheGame()
	{
		// Reloading mainQ must not add a second music object, and within 21 seconds a second track
		// starts.
		Harness h = new Harness("mainQ").Run("load mainQ", "wait 21");

		Assert.Single(Object.FindObjectsOfType(typeof(RandomMusic)));
		Assert.Equal(2, h.Lines.Count(l => l.Contains("Sound: BGMusic plays")));
		h.Run("load GameLevelSelect");
		Assert.False(h.Get<AudioSource>("BGMusic").isPlaying);
		h.Run("load mainQ");
		Assert.True(h.Get<AudioSource>("BGMusic").isPlaying);
	}
}
