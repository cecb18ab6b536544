// Extras, unlockables, the rocket and the other scene behaviours, played from the player; and
// the helpers that they rest on.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	/// <summary>
	/// Seeds ObjectsViewed before start. The rocket tests use 3, which unlocks the rocket; 2 shows
	/// it as 2 of 3.
	/// </summary>
	static Harness Explore(int viewed = 0)
	{
		return new Harness("ExploreMode", beforeStart: () => PlayerPrefs.SetInt("ObjectsViewed", viewed));
	}

	static float Y(Harness h, string name) { return h.Find(name).transform.localPosition.y; }

	static Vector3 Scale(Harness h, string name) { return h.Find(name).transform.localScale; }

	/// <summary>
	/// Clickable reads only the collider, so an object can be shown and still not clickable.
	/// </summary>
	static bool Clickable(Harness h, string name) { return h.Get<Collider>(name).enabled; }

	[Fact]
	public void TheExtrasMenuSlidesWithTheCountersAndThePopupAnnouncesEachViewUnlock()
	{
		// Counters are seeded before start. The extras list shows PicturesTaken as 2 from ssIndex
		// and CorrectGuesses as 3 from QNACorrect.
		Harness h = new Harness("ExploreMode", beforeStart: () =>
		{
			foreach (var (key, value) in new[] { ("ssIndex", 2), ("TotalQA", 7), ("UniqueQA", 4), ("TotalGuesses", 9), ("QNACorrect", 3) })
				PlayerPrefs.SetInt(key, value);
		});
		h.Run("click ExtrasButton", "wait 1");
		Assert.Equal(0f, Y(h, "ExtrasMenu"));
		Assert.False(h.Get<Animation>("ExtrasButton").isPlaying);
		Assert.Equal(new[] { "0", "2", "7", "4 / " + QuestionList.PQLength, "9", "3" },
			new[] { "ObjectsViewed", "PicturesTaken", "TotalQA", "UniqueQA", "TotalGuesses", "CorrectGuesses" }.Select(h.Text));
		// Solar system at 3 of 5 correct answers: progress 3 / 5 = 0.6, still locked.
		Assert.Equal("3 / 5", h.Text("SolarSystemUnlock/Count"));
		Assert.Equal(0.6f, h.Get<UISlider>("SolarSystemUnlock/Progress").sliderValue, 3);
		Assert.True(h.Shown("SolarSystemUnlock/Lock"));

		h.Run("click CloseExtrasButton", "wait 0.2");
		// 0.2 s into closing, the menu is between open (0) and closed (-1200). A click on
		// ExtrasButton during the slide still leaves it at -1200 after 1 s.
		Assert.InRange(Y(h, "ExtrasMenu"), -1199f, -1f);
		h.Run("click ExtrasButton", "wait 1");
		Assert.Equal(-1200f, Y(h, "ExtrasMenu"));

		h.Run("track Map_Full");
		// Each of the first three views unlocks one extra: Pyramids gives planet scaling, Everest
		// the cosmonaut and Colosseum the rocket. Each has its own icon size and a popup that
		// slides to 0, then back to -1200 once dismissed.
		foreach (var (node, title, size) in new[] { ("Pyramids", "PLANET SCALING", new Vector3(300f, 150f, 1f)),
			("Everest", "COSMONAUT", new Vector3(150f, 150f, 1f)), ("Colosseum", "ROCKET SHIP", new Vector3(100f, 150f, 1f)) })
		{
			h.Run("tap " + node, "wait 1.1");
			Assert.Equal(title, h.Text("IconLabel"));
			Assert.Equal(size, Scale(h, "Icon"));
			Assert.Equal(0f, Y(h, "UnlockPopup"));
			h.Run("click DismissButton", "wait 1", "click BackButton");
			Assert.Equal(-1200f, Y(h, "UnlockPopup"));
		}
		// Raising QNACorrect to 5 during the run, with no tap, brings up the solar system popup
		// within 1.1 s.
		PlayerPrefs.SetInt("QNACorrect", 5);
		h.Run("wait 1.1");
		Assert.Equal("SOLAR SYSTEM", h.Text("IconLabel"));
		Assert.Equal(0f, Y(h, "UnlockPopup"));
		h.Run("click DismissButton", "wait 1");
		// Dismissing it wiggles the extras button and tints the glow gold.
		Assert.True(h.Printed("Animation: ExtrasButton plays Wiggle"));
		Assert.Equal(new Color(1f, 0.85f, 0.3f, 1f), h.Get<UISprite>("Glow").color);
		h.Run("click ExtrasButton");
		// With 3 views, planet scaling shows UNLOCKED with no lock and a full bar.
		Assert.Equal("3", h.Text("ObjectsViewed"));
		Assert.Equal(" UNLOCKED !", h.Text("PlanetScalingUnlock/Count"));
		Assert.False(h.Shown("PlanetScalingUnlock/Lock"));
		Assert.Equal(1f, h.Get<UISlider>("PlanetScalingUnlock/Progress").sliderValue);
		h.NoErrors();
	}

	[Fact]
	public void TheUnlockedRocketCountsDownShowsItsShipAndStopsWithoutTheModeOrTheUnlock()
	{
		Harness h = Explore(3);
		// The sheet is tilted so the checks below can compare the tilted launcher with the upright
		// rocket.
		h.Find("Map_Full").transform.rotation = Quaternion.Euler(20f, 30f, 0f);
		h.Run("track Map_Full");
		Assert.True(Clickable(h, "LaunchButton") && h.Shown("LaunchSign") && Clickable(h, "SST"));
		Assert.InRange(Scale(h, "LaunchSign").x, 0.8f, 1.2f);
		// The first tap shows !!! and hides the sign. A tap 1 s later starts the 3 countdown,
		// which ends within 2.8 s with the rocket, flames and smoke.
		h.Run("tap LaunchButton");
		Assert.Equal("!!!", h.Text("Countdown"));
		Assert.False(h.Shown("LaunchSign"));
		h.Run("wait 1", "tap LaunchButton");
		Assert.Equal("3", h.Text("Countdown"));
		h.Run("wait 2.8");
		Assert.False(h.Shown("Countdown"));
		Assert.True(h.Shown("Rocket") && h.Printed("Particles: Flames play") && h.Printed("Particles: Smoke play"));
		// The launch sound plays exactly once, even though the launcher was tapped twice.
		Assert.Single(h.Lines, l => l.Contains("Sound: LaunchButton plays RocketLaunch"));
		// The launcher tilts with the sheet by more than 10°, while the rocket stays within 0.01°
		// of world up and draws at render queue 3100.
		Assert.True(Vector3.Angle(h.Find("LaunchButton").transform.rotation * Vector3.up, Vector3.up) > 10f);
		Assert.True(Vector3.Angle(h.Find("Rocket").transform.rotation * Vector3.up, Vector3.up) < 0.01f);
		Assert.Equal(3100, h.Get<Renderer>("Rocket").material.renderQueue);
		// Rocket and sign are gone 7.5 s later, and the sign returns after 2 more seconds.
		h.Run("wait 7.5");
		Assert.False(h.Shown("Rocket") || h.Shown("LaunchSign"));
		h.Run("wait 2");
		Assert.True(h.Shown("LaunchSign"));

		// The SST plays its sonic boom. LaunchToggle hides the launcher and relabels itself SHOW,
		// and a second click brings it back as HIDE.
		h.Run("tap SST", "click LaunchToggle");
		Assert.True(h.Printed("Sound: SST plays SonicBoom"));
		Assert.False(h.Shown("LaunchButton"));
		Assert.Equal("SHOW", h.Text("LaunchToggle/Label"));
		h.Run("click LaunchToggle", "tap LaunchButton", "wait 1");
		Assert.Equal("HIDE", h.Text("LaunchToggle/Label"));
		// MapMode is set directly. QNA turns off the launcher and SST colliders, hides the
		// countdown and sign, and stops the launch audio; Explore turns them back on.
		MainController.instance.MapMode = MainController.MapModeVersions.QNA;
		h.Run("frames 1");
		Assert.False(Clickable(h, "LaunchButton") || Clickable(h, "SST") || h.Shown("Countdown") || h.Shown("LaunchSign"));
		Assert.False(h.Get<AudioSource>("LaunchButton").isPlaying);
		MainController.instance.MapMode = MainController.MapModeVersions.Explore;
		h.Run("frames 1");
		Assert.True(Clickable(h, "LaunchButton") && h.Shown("LaunchSign") && Clickable(h, "SST"));
		h.Run("tap LaunchButton");
		Assert.Equal("!!!", h.Text("Countdown"));
		// Dropping ObjectsViewed to 2 locks the rocket again: extras shows 2 / 3 and the launcher
		// is disabled.
		PlayerPrefs.SetInt("ObjectsViewed", 2);
		h.Run("click ExtrasButton");
		Assert.Equal("2 / 3", h.Text("RocketShipUnlock/Count"));
		Assert.False(Clickable(h, "LaunchButton") || h.Shown("LaunchSign"));
		h.NoErrors();
	}

	[Fact]
	public void PanelsLabelsAndPicturesTakeTheirSizesAndPlacesFromTheScreen()
	{
		Harness h = Explore();
		// The screen command changes the static Screen size, so finally puts it back to 1280 × 720
		// for later tests.
		try
		{
			h.Run("track Map_Full", "tap GrandCanyon", "wait 0.1");
			// At 1280 wide the clip width is 1280 - 40 = 1240 and the video is 0.48 × 1280 =
			// 614.4.
			Assert.Equal(new Vector4(0f, 0f, 1240f, 360f), h.Get<UIPanel>("UnlockList").clipRange);
			Assert.Equal(614.4f, Scale(h, "VideoObject(Clone)").x, 2);
			Assert.Equal(-320f, h.Find("ViewedObjectModelPivot").transform.localPosition.x);
			Assert.Equal(440, h.Get<UILabel>("FunFact").lineWidth);

			h.Run("screen 960 720");
			// At 960 wide: 960 - 40 = 920 and 0.48 × 960 = 460.8, while the pivot stays at -320.
			Assert.Equal(920f, h.Get<UIPanel>("UnlockList").clipRange.z);
			Assert.Equal(460.8f, Scale(h, "VideoObject(Clone)").x, 2);
			Assert.Equal(-320f, h.Find("ViewedObjectModelPivot").transform.localPosition.x);

			h.Run("click BackButton", "click SolarChartButton", "frames 1");
			// The chart text wraps at 920, and the frame is 0.66 × 960 = 633.6. Mars sits 250 out
			// on x and Earth 250 out on z.
			Assert.Equal(920, h.Get<UILabel>("ChartText").lineWidth);
			Assert.Equal(633.6f, Scale(h, "ChartFrame").x, 2);
			Assert.Equal(Vector3.one, Scale(h, "ChartPicture"));
			Assert.Equal(Vector3.one * 144f, Scale(h, "Sun"));
			Assert.True((h.Find("Mars").transform.localPosition - new Vector3(250f, 0f, 0f)).magnitude < 0.01f);
			Assert.True((h.Find("Earth").transform.localPosition - new Vector3(0f, 0f, 250f)).magnitude < 0.01f);
		}
		finally
		{
			Screen.width = 1280;
			Screen.height = 720;
		}
	}

	[Fact]
	public void TheSolarChartDimsTheScreenPutsTheLauncherAndHelpAwayTipsOnceAndCyclesItsFacts()
	{
		// Help is opened first so the chart must put it away. The first opening also shows the tip
		// and the first fact, and turns off the launcher and its light.
		Harness h = Explore(3).Run("click HelpButton", "click SolarChartButton");
		Assert.True(h.Shown("Dimmer") && h.Shown("FirstTimeTip") && h.Shown("Fact0"));
		Assert.False(h.Shown("HelpPage") || h.Shown("LaunchButton") || h.Get<UISprite>("LaunchLight").enabled);
		// 3.1 s later the second fact has replaced the first.
		h.Run("wait 3.1");
		Assert.True(h.Shown("Fact1") && !h.Shown("Fact0"));

		h.Run("click CloseChartButton");
		Assert.False(h.Shown("Dimmer") || h.Shown("HelpPage"));
		Assert.True(h.Shown("LaunchButton") && h.Get<UISprite>("LaunchLight").enabled);
		// Reopening skips the tip and keeps the fact it was on.
		h.Run("click SolarChartButton");
		Assert.False(h.Shown("FirstTimeTip"));
		Assert.True(h.Shown("Fact1"));
		// The planet-facts panel opened by a click is gone after the chart is closed and reopened.
		h.Run("click PlanetFacts", "click CloseChartButton", "click SolarChartButton");
		Assert.False(h.Shown("PlanetFacts"));
		h.NoErrors();
	}

	[Fact]
	public void ThePhoneKeepsABlinkingClockTheGPSNeedleJittersTheClueSpeakerPulsesAndThePauseScreenTips()
	{
		Harness h = new Harness("GameMode", beforeStart: () => PlayerPrefs.SetInt("GameMission", 0));
		// The pause tip is always one of the strings in the RandomTips list.
		string[] tips = h.Get<RandomTips>("PauseScreen").randomTips;
		Assert.Contains(h.Text("PauseTip"), tips);
		// The hour is 0 to 12 and the minutes 00 to 59, split by a colon or a space. The colon
		// shows at first and is gone 1.2 s later.
		Regex clock = new Regex("^([0-9]|1[0-2])[: ][0-5][0-9]$");
		Assert.Matches(clock, h.Text("Clock"));
		Assert.Contains(":", h.Text("Clock"));
		h.Run("wait 1.2");
		Assert.Matches(clock, h.Text("Clock"));
		Assert.DoesNotContain(":", h.Text("Clock"));

		h.Run("click NextButton", "click StartButton", "click GPSButton");
		// The needle's angle is read before the clue plays, so a change proves the needle moves
		// while the clue plays.
		float angle = h.Find("SignalNeedle").transform.localEulerAngles.z;
		h.Run("click ClueSpeaker", "wait 0.5");
		Assert.NotEqual(angle, h.Find("SignalNeedle").transform.localEulerAngles.z);
		Assert.Contains(h.Lines, l => Regex.IsMatch(l, "Sound: GameController plays [a-z]+-q$"));
		// While the clue plays, the speaker pulses between 44 and 50. A second click stops it at
		// 40 and white.
		Assert.InRange(Scale(h, "ClueSpeaker").x, 44f, 50f);
		h.Run("click ClueSpeaker", "frames 1");
		Assert.Equal(new Vector3(40f, 40f, 1f), Scale(h, "ClueSpeaker"));
		Assert.Equal(Color.white, h.Get<UISprite>("ClueSpeaker").color);
		h.Run("click HomeButton", "click CloseHelpButton", "track MainMap", "lose MainMap");
		Assert.Contains(h.Text("PauseTip"), tips);
		h.NoErrors();
	}

	[Fact]
	public void TheMenuBackgroundScrollsGlowsAndDriftsAndTheOrbShrinksAway()
	{
		// After 3 frames the intro orb is between scale 1 and 299, and 0.5 s later it no longer
		// exists.
		Harness h = new Harness("mainQ").Run("frames 3");
		Assert.InRange(Scale(h, "IntroOrb").x, 1f, 299f);
		Material stars = h.Get<Renderer>("Stars").material;
		Vector2 offset = stars.mainTextureOffset;
		Transform drifters = h.Find("Drifters").transform;
		Vector3 start = drifters.GetChild(0).localPosition;
		h.Run("wait 0.5");
		Assert.DoesNotContain(Runtime.LiveObjects(), g => g.name == "IntroOrb");
		// The stars draw at queue 1000 and their texture offset moves, and the nebula's alpha
		// stays between 0.01 and 0.35.
		Assert.Equal(1000, stars.renderQueue);
		Assert.NotEqual(offset, stars.mainTextureOffset);
		Assert.InRange(h.Get<Renderer>("Nebula").material.color.a, 0.01f, 0.35f);
		Assert.Equal(1, drifters.childCount);
		// The single drifter moved 90 to 310 units toward the origin: the dot product of its move
		// with -start is above 0.999.
		Vector3 moved = drifters.GetChild(0).localPosition - start;
		Assert.InRange(moved.magnitude, 90f, 310f);
		Assert.True(Vector3.Dot(moved.normalized, -start.normalized) > 0.999f);
		h.NoErrors();
	}

	[Fact]
	public void TheMenuLinksOpenTheWebView()
	{
		Harness h = new Harness("mainQ").Run("click WebsiteButton", "click PrivacyButton");
		Assert.True(h.Printed("Web view: http://telranix.example"));
		Assert.True(h.Printed("Web view: http://telranix.example/privacy"));
	}

	[Fact]
	public void ThePauseScreenBeepsEveryFiveSecondsCountingAfreshEachTimeItShows()
	{
		// The 4 s before tracking don't count. The beep comes only 5 s after the pause screen
		// reappears, so there is none at 4.5 s and one by 5.5 s.
		Harness h = Explore().Run("wait 4", "track Map_Full", "lose Map_Full", "wait 4.5");
		Assert.True(h.Shown("PauseScreen"));
		Assert.False(h.Printed("plays ScanBeep"));
		h.Run("wait 1");
		Assert.True(h.Printed("Sound: plays ScanBeep"));
	}

	[Fact]
	public void TheHelpersSetOneFieldFindStringsLayerWholeBranchesAndReplaceClipsInOrder()
	{
		new Harness("");
		// Each With call replaces one channel or component and leaves the rest.
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.4f), Color.white.WithRed(0.1f).WithGreen(0.2f).WithBlue(0.3f).WithAlpha(0.4f));
		Assert.Equal(new Vector3(1f, 2f, 3f), Vector3.zero.WithX(1f).WithY(2f).WithZ(3f));
		Assert.True(new[] { "a", "b" }.HasString("b"));
		Assert.False(new[] { "a", "b" }.HasString("c"));
		Assert.True(((string)null).isNullOrEmpty() && "".isNullOrEmpty() && !"x".isNullOrEmpty());

		GameObject root = new GameObject("Root");
		GameObject child = new GameObject("Child");
		child.transform.SetParent(root.transform, false);
		child.SetActive(false);
		new GameObject("Grandchild").transform.SetParent(child.transform, false);
		// The layer reaches the inactive child and the grandchild below it too.
		root.SetLayerRecursively(10);
		Assert.All(new[] { root, child, child.transform.GetChild(0).gameObject }, g => Assert.Equal(10, g.layer));

		Animation anim = root.AddComponent<Animation>();
		Func<string, AnimationClip> clip = name => { AnimationClip c = new AnimationClip(); c.name = name; return c; };
		foreach (string name in new[] { "Idle", "Walk", "Jump" })
			anim.AddClip(clip(name), name);
		AnimationClip run = clip("Run");
		// SetAnimation returns the clip it put at index 1 and keeps the order of the others. An
		// index of 3 or -1 returns null.
		Assert.Same(run, NgAnimation.SetAnimation(anim, 1, run));
		Assert.Equal(new[] { "Idle", "Run", "Jump" }, Enumerable.Range(0, 3).Select(i => NgAnimation.GetAnimationByIndex(anim, i).name));
		Assert.Null(NgAnimation.GetAnimationByIndex(anim, 3));
		Assert.Null(NgAnimation.GetAnimationByIndex(anim, -1));
	}

	/// <summary>The journal opened and turned through every mission page, then one mission to its loading panel.</summary>
	[Fact]
	public void EveryPageFlipSoundPlaysAndTheTransmissionShrinksByItsShareOfTheWay()
	{
		// Two taps open the journal, which is turned to the entry list before the first entry is
		// opened.
		Harness h = new Harness("GameLevelSelect").Run("tap OpenBookButton", "tap OpenBookButton", "wait 2.1", "click NextButton", "wait 1", "tap Entry0", "wait 1");
		// Nine more page turns, after which the PageFlip3 sound has played.
		for (int i = 0; i < 9; i++) h.Run("click NextButton", "wait 1");
		Assert.True(h.Printed("Sound: plays PageFlip3"));

		h.Run("tap StartCluesButton", "wait 1", "tap StartMissionButton", "wait 1", "tap StartARButton", "wait 1", "tap StartGameFinalButton", "wait 1");
		UILabel transmission = h.Get<UILabel>("Transmission");
		int length = transmission.text.Length;
		// Expected scale: 14 at 200 characters, plus 10 for every 180 fewer. For example, 110
		// characters gives 14 + 10 × 90 / 180 = 19.
		Func<int, float> share = chars => 14f + 10f * (200f - chars) / 180f;
		Assert.InRange(length, 21, 199);
		// The range runs from share(length) to share(length - 2), which allows up to two
		// characters of slack.
		Assert.InRange(transmission.transform.localScale.x, share(length) - 0.001f, share(length - 2) + 0.001f);
	}
}
