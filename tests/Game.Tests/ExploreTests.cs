/*
 * Drives the ExploreMode scene through Harness command scripts, such as tracking and losing
 * sheets, taps, clicks, drags, pinches and waits. It then asserts on scene objects, the static
 * flags of IAPHandler and MainController, and PlayerPrefs counters. The helpers build a harness
 * with the full mode locked or unlocked before start, or with a node already opened in the viewer,
 * and read local positions and material alpha. Inside a test the Run calls share one harness, so
 * later assertions depend on the state that earlier commands left behind, such as an open viewer,
 * a chosen set or the digital map.
 */
using System;
using UnityEngine;
using Xunit;

public class ExploreTests
{
	/// <summary>The explore scene with the full mode locked, or unlocked as a real sheet unlocks it.</summary>
	static Harness Explore(bool unlocked = false)
	{
		// The unlock runs in beforeStart, so the scene starts with IAPHandler already unlocked.
		// With unlocked false nothing is called and the scene starts locked, which the demo test
		// relies on.
		return new Harness("ExploreMode", beforeStart: () => { if (unlocked) IAPHandler.UNLOCKALL(); });
	}

	/// <summary>
	/// Opens a node the way a user does: an unlocked scene, the full sheet tracked, the node
	/// tapped, then a short wait. Any commands in then run afterwards on the same harness. A node
	/// opened here already counts one view, as the Everest test checks with ObjectsViewed equal to
	/// 1.
	/// </summary>
	static Harness Opened(string node, params string[] then)
	{
		return Explore(true).Run("track Map_Full", "tap " + node, "wait 0.1").Run(then);
	}

	/// <summary>
	/// Local, not world, position, because the layout values asserted below, such as -400, -640 and
	/// -320, are offsets inside their parents.
	/// </summary>
	static Vector3 Local(Harness h, string name) { return h.Find(name).transform.localPosition; }

	/// <summary>
	/// Reads the alpha of the renderer's material colour; the tests use it to check fades such as
	/// FadeChart from 0 to 0.5 and ViewerSphereBG from 0 back to 1.
	/// </summary>
	static float Alpha(Harness h, string name) { return h.Find(name).GetComponent<Renderer>().material.color.a; }

	[Fact]
	public void ARealSheetUnlocksOnceAndTheInterfaceSlidesInUntilTheLastSheetIsLost()
	{
		// Map_Left is only a half sheet, yet tracking it in a locked scene unlocks everything and
		// raises the prompt instead of the pause screen. The 0.6 s wait comes before the slid-in
		// positions are read.
		Harness h = Explore().Run("track Map_Left", "wait 0.6");
		Assert.False(h.Shown("PauseScreen"));
		Assert.True(h.Shown("UnlockedPrompt"));
		Assert.True(IAPHandler._AllUnlocked && IAPHandler.isFullModeUnlocked);
		// While a sheet is tracked the brackets are scaled to zero and the hint bar and left
		// buttons sit at their shown places. The lost-state values are checked once both sheets
		// are gone.
		Assert.Equal(Vector3.zero, h.Find("Brackets").transform.localScale);
		Assert.Equal(-400f, Local(h, "HintBar").y);
		Assert.Equal(-640f, Local(h, "LeftButtons").x);
		Assert.Equal(0f, Alpha(h, "FadeChart"));

		// Losing Map_Left while Map_Right is still tracked must not bring back the pause screen;
		// only losing the last tracked sheet does, and it is checked after a 1 s wait.
		h.Run("click OKButton", "track Map_Right", "lose Map_Left");
		Assert.False(h.Shown("UnlockedPrompt"));
		Assert.False(h.Shown("PauseScreen"));
		h.Run("lose Map_Right", "wait 1");
		Assert.True(h.Shown("PauseScreen"));
		Assert.Equal(Vector3.one, h.Find("Brackets").transform.localScale);
		// Lost-state layout: the hint bar drops 200 lower, from -400 to -600, and the left buttons
		// move 640 further left, from -640 to -1280.
		Assert.Equal(-600f, Local(h, "HintBar").y);
		Assert.Equal(-1280f, Local(h, "LeftButtons").x);
		Assert.Equal(0.5f, Alpha(h, "FadeChart"));
		h.NoErrors();
	}

	[Fact]
	public void ADemoSheetOnlySetsTheTrackingDemoWhileTheFullModeIsLocked()
	{
		// A demo sheet in a locked scene sets only the tracking-demo flag. No unlock, prompt or
		// pause screen follows, and the left buttons stay off-screen at -1280.
		Harness h = Explore().Run("track DemoSheet", "wait 0.6");
		Assert.True(MainController.isTrackingDemo);
		Assert.False(IAPHandler._AllUnlocked);
		Assert.False(h.Shown("UnlockedPrompt"));
		Assert.False(h.Shown("PauseScreen"));
		Assert.Equal(-1280f, Local(h, "LeftButtons").x);
		h.Run("tap Pyramids", "wait 0.1");
		Assert.True(h.Shown("TheViewer"));
		// A node viewed in the demo leaves the ObjectsViewed counter at 0.
		Assert.Equal(0, PlayerPrefs.GetInt("ObjectsViewed"));
		h.Run("click BackButton", "lose DemoSheet");
		Assert.False(MainController.isTrackingDemo);

		// A new harness that starts unlocked: tracking the same demo sheet now leaves the flag
		// false.
		h = Explore(true).Run("track DemoSheet");
		Assert.False(MainController.isTrackingDemo);
		Assert.False(h.Shown("PauseScreen"));
	}

	[Fact]
	public void TheWorldHolderTakesTheMainSheetPoseElseThePiecesPoseAndTheOriginWhenAllAreLost()
	{
		// Both half sheets are tracked and the full sheet is not, so the holder follows the
		// pieces.
		Harness h = Explore(true).Run("track Map_Left", "track Map_Right");
		Transform holder = h.Find("WorldObjectHolder").transform, full = h.Find("Map_Full").transform;
		h.Find("Map_Left").transform.position += new Vector3(1f, 0f, 0f);
		h.Find("Map_Right").transform.position += new Vector3(3f, 0f, 0f);
		// After one frame the holder sits midway between the two pieces: (1 + 3) / 2 = 2 on x.
		h.Run("frames 1");
		Assert.Equal(new Vector3(2f, 0f, 0f), holder.position);

		// The full sheet gets its own pose before it is tracked. Its pose then wins over the
		// pieces, even though they are still tracked.
		full.position = new Vector3(0f, 0f, 2f);
		full.rotation = Quaternion.Euler(0f, 90f, 0f);
		h.Run("track Map_Full");
		Assert.Equal(full.position, holder.position);
		Assert.Equal(full.rotation, holder.rotation);
		// With every sheet lost the holder goes back to the origin with identity rotation.
		h.Run("lose Map_Full", "lose Map_Left", "lose Map_Right");
		Assert.Equal(Vector3.zero, holder.position);
		Assert.Equal(Quaternion.identity, holder.rotation);
	}

	[Fact]
	public void AimingAtANodeNamesItFillsTheBarLightsItAndOpensIt()
	{
		// Aiming with no tracked sheet leaves the bar at zero even after 0.3 s.
		Harness h = Explore(true).Run("aim Everest", "wait 0.3");
		Assert.Equal(0f, h.Get<UISlider>("SelectionBar").sliderValue);
		// Once the sheet is tracked, 0.5 s of aiming fills the bar to about half, between 0.4 and
		// 0.6. The name and the highlight appear while it fills, and the waits of 1.1 s or more
		// below open the viewer.
		h.Run("track Map_Full", "wait 0.5");
		Assert.Equal("Mount Everest", h.Text("NodeName"));
		Assert.InRange(h.Get<UISlider>("SelectionBar").sliderValue, 0.4f, 0.6f);
		Assert.True(h.Shown("Everest_TopImage/Highlight"));

		// Aiming at the board itself clears the name, the bar and the highlight.
		h.Run("aim MapBoard");
		Assert.Equal("", h.Text("NodeName"));
		Assert.Equal(0f, h.Get<UISlider>("SelectionBar").sliderValue);
		Assert.False(h.Shown("Everest_TopImage/Highlight"));
		// With help open, aiming at a node for 1.2 s does not open the viewer.
		h.Run("click HelpButton", "aim Everest", "wait 1.2");
		Assert.False(h.Shown("TheViewer"));

		// The aim is still on Everest when help closes, so the viewer opens after 1.1 s.
		h.Run("click CloseHelpButton", "wait 1.1");
		Assert.True(h.Shown("TheViewer"));
		Assert.Equal("Mount Everest", h.Text("ObjectName"));
		// Back closes the viewer and restores the explore UI. The aim stays on Everest, so the
		// viewer reopens after another 1.1 s and the view counter reaches 2.
		h.Run("click BackButton");
		Assert.False(h.Shown("TheViewer"));
		Assert.True(h.Shown("ExploreModeUI"));
		h.Run("wait 1.1");
		Assert.True(h.Shown("TheViewer"));
		Assert.Equal(2, PlayerPrefs.GetInt("ObjectsViewed"));
		h.NoErrors();
	}

	[Fact]
	public void TheLaserTurnsOffAndOnAndATapOutsideTheInterfaceCyclesItsStyles()
	{
		// With the laser off, the prompt changes to tapping, the on and off buttons swap and the
		// tap hint appears. Aiming then no longer opens a node, even after 1.2 s.
		Harness h = Explore(true).Run("track Map_Full", "click LaserOffButton");
		Assert.Equal("Tap any wonder or icon!", h.Text("NodeName"));
		Assert.False(h.Shown("LaserBeam"));
		Assert.False(h.Shown("LaserOffButton"));
		Assert.True(h.Shown("LaserOnButton"));
		Assert.True(h.Shown("TapHint(Clone)"));
		h.Run("aim Everest", "wait 1.2");
		Assert.False(h.Shown("TheViewer"));

		// Turning the laser back on clears the prompt and shows the aim hint instead of the tap
		// hint.
		h.Run("aim MapBoard", "click LaserOnButton");
		Assert.Equal("", h.Text("NodeName"));
		Assert.True(h.Shown("LaserBeam"));
		Assert.True(h.Shown("AimHint(Clone)"));
		// A tap on an interface button such as AllButton leaves the red style.
		h.Run("tap AllButton");
		Assert.True(h.Shown("RedLaser"));
		// A tap at screen point (640, 650), outside the interface, moves red to green. Two more
		// taps come back to red, so the cycle holds three styles.
		h.Run("tap 640 650");
		Assert.True(h.Shown("GreenLaser"));
		Assert.False(h.Shown("RedLaser"));
		h.Run("tap 640 650", "tap 640 650");
		Assert.True(h.Shown("RedLaser"));
	}

	[Fact]
	public void AnOpenedNodeShowsItsSymbolTextsAndOffsetModelAndPlaysItsName()
	{
		// Opened counts as the first view. Everest is in the natural set, so only the natural
		// symbol and title show.
		Harness h = Opened("Everest");
		Assert.Equal(1, PlayerPrefs.GetInt("ObjectsViewed"));
		Assert.True(h.Shown("NaturalSymbol") && h.Shown("NaturalTitle"));
		Assert.False(h.Shown("AncientSymbol") || h.Shown("OtherTitle"));
		Assert.Equal("Mount Everest", h.Text("ObjectName"));
		Assert.Equal("Its top is made of rock that was once the sea floor.", h.Text("FunFact"));
		Assert.Equal("Sources: World Atlas", h.Text("Sources"));
		// The Everest model sits 25 above its pivot.
		Assert.Equal(25f, Local(h, "Everest(Clone)").y);
		// Opening plays the node's name clip through the NameAudio source.
		Assert.True(h.Printed("Sound: NameAudio plays everest-o"));
		// The windowed viewer labels the back button CLOSE and hides the explore UI; full screen
		// labels it BACK.
		Assert.Equal("CLOSE", h.Text("BackButton/Label"));
		Assert.False(h.Shown("ExploreModeUI"));

		// A node from another set, BlueWhale, swaps the natural symbol for the other symbol.
		h.Run("click BackButton", "tap BlueWhale", "wait 0.1");
		Assert.True(h.Shown("OtherSymbol"));
		Assert.False(h.Shown("NaturalSymbol"));
		h.NoErrors();
	}

	[Fact]
	public void ADragOnTheLeftSpinsTheModelAndAPinchZoomsItWithinHalfAndDouble()
	{
		// A drag on the right half, from x 900 to 1100, leaves the model unrotated. Only the
		// left-half drag, from 300 to 500, spins it.
		Harness h = Opened("Pyramids", "drag 900 360 1100 360");
		Transform model = h.Find("Pyramids(Clone)").transform;
		Assert.Equal(Quaternion.identity, model.localRotation);
		h.Run("drag 300 360 500 360");
		Assert.NotEqual(Quaternion.identity, model.localRotation);
		// A spin by hand turns off the auto-rotation on the pivot and hides the finger hint.
		Assert.False(h.Get<PlanetRotate>("ViewedObjectModelPivot").enabled);
		Assert.False(h.Shown("FingerAnimation"));

		// One pinch of 60 scales the parent to 1.6. A second pinch is held at 2, and two pinches
		// of -80 stop at 0.5.
		h.Run("pinch 60");
		Assert.Equal(1.6f, model.parent.localScale.x, 2);
		h.Run("pinch 60");
		Assert.Equal(2f, model.parent.localScale.x);
		h.Run("pinch -80", "pinch -80");
		Assert.Equal(0.5f, model.parent.localScale.x);
	}

	[Fact]
	public void FullScreenSwapsTheLayoutAndTheBackButtonAndHidesTheAudioAndZoomButtons()
	{
		// Full screen is entered with the zoom button.
		Harness h = Opened("Pyramids", "click ZoomButton");
		Assert.True(MainController.instance.isFullscreen);
		Assert.Equal("BACK", h.Text("BackButton/Label"));
		// Full screen centres the pivot at x 0; back in the window it returns to -320.
		Assert.Equal(0f, Local(h, "ViewedObjectModelPivot").x);
		Assert.False(h.Shown("RightWing") || h.Shown("WindowButtons"));
		Assert.True(h.Shown("FullScreenButtons") && h.Shown("TipLabel"));
		// The zoom and audio buttons are hidden by turning off both the sprite and the collider,
		// so they can't be seen or clicked.
		Assert.False(h.Get<UISprite>("ZoomButton").enabled || h.Get<Collider>("ZoomButton").enabled);
		Assert.False(h.Get<UISprite>("AudioButton").enabled || h.Get<Collider>("AudioButton").enabled);

		// In full screen, back only leaves full screen: the viewer stays open with the window
		// layout, the CLOSE label and clickable buttons.
		h.Run("click BackButton");
		Assert.False(MainController.instance.isFullscreen);
		Assert.Equal("CLOSE", h.Text("BackButton/Label"));
		Assert.True(h.Shown("RightWing") && h.Shown("WindowButtons"));
		Assert.True(h.Get<Collider>("ZoomButton").enabled && h.Get<Collider>("AudioButton").enabled);
		Assert.Equal(-320f, Local(h, "ViewedObjectModelPivot").x);
	}

	[Fact]
	public void ANodeWithoutAFunFactOpensInFullScreenAndAVideoGoesToTheFullScreenPlayer()
	{
		// Colosseum has no fun fact, so it opens in full screen with no zoom button. Back still
		// reads CLOSE and closes the viewer with one click.
		Harness h = Opened("Colosseum");
		Assert.True(MainController.instance.isFullscreen);
		Assert.False(h.Shown("ZoomButton"));
		Assert.Equal("CLOSE", h.Text("BackButton/Label"));
		h.Run("click BackButton");
		Assert.False(h.Shown("TheViewer"));

		// For a video node, zoom hands the video to the full-screen movie player and the viewer
		// stays out of full-screen layout; one frame passes before the check.
		h.Run("tap GrandCanyon", "wait 0.1", "click ZoomButton", "frames 1");
		Assert.True(h.Printed("Movie: plays Video/GrandCanyon.m4v full screen"));
		Assert.False(MainController.instance.isFullscreen);
	}

	[Fact]
	public void TheModelToggleSwapsModelAndVideoOnlyForNodesWithBoth()
	{
		// Pyramids has a model only, so the toggle's content is hidden and its collider is off.
		Harness h = Opened("Pyramids");
		Assert.False(h.Shown("ModelToggle/Content"));
		Assert.False(h.Get<Collider>("ModelToggle").enabled);

		// Eiffel Tower has both. The toggle loads the video and slides the knob to 75; toggling
		// back shows the model and puts the knob at -75, with 1.2 s allowed for each swap.
		h.Run("click BackButton", "tap EiffelTower", "wait 0.1", "click ModelToggle", "wait 1.2");
		Assert.Equal("EiffelTower", h.Get<VideoHandler>("VideoObject(Clone)").path);
		Assert.True(MainController.instance.isNodeVideo);
		Assert.Equal(75f, Local(h, "ModelToggle/Content/Slider").x);
		h.Run("click ModelToggle", "wait 1.2");
		Assert.True(h.Shown("EiffelTower(Clone)"));
		Assert.False(MainController.instance.isNodeVideo);
		Assert.Equal(-75f, Local(h, "ModelToggle/Content/Slider").x);

		// Grand Canyon opens on its video. After the toggle its model is shown and a left-half
		// drag spins it.
		h.Run("click BackButton", "tap GrandCanyon", "wait 0.1", "click ModelToggle", "wait 1.2", "drag 300 360 500 360");
		Assert.NotEqual(Quaternion.identity, h.Find("GrandCanyon(Clone)").transform.localRotation);
	}

	[Fact]
	public void CameraModeClearsTheBackgroundAndTheDiskAndExitingRestoresThem()
	{
		// Camera mode is reached from full screen. It fades the sphere background to 0, turns off
		// the model's disk renderer and the laser, and shows the cull field.
		Harness h = Opened("Pyramids", "click ZoomButton", "click CameraButton");
		Assert.Equal(0f, Alpha(h, "ViewerSphereBG"));
		Assert.False(h.Get<Renderer>("Pyramids(Clone)/Disk").enabled);
		Assert.True(h.Shown("ARCullField") && h.Shown("ExitCameraButton"));
		Assert.False(h.Shown("LaserBeam"));

		// Leaving camera mode restores alpha 1, the disk and the laser, and goes back to the
		// window buttons rather than the full-screen camera buttons.
		h.Run("click ExitCameraButton");
		Assert.Equal(1f, Alpha(h, "ViewerSphereBG"));
		Assert.True(h.Get<Renderer>("Pyramids(Clone)/Disk").enabled);
		Assert.False(h.Shown("ARCullField") || h.Shown("CameraButtons"));
		Assert.True(h.Shown("LaserBeam") && h.Shown("WindowButtons"));
	}

	[Fact]
	public void ReadingTheFunFactLowersTheMusicUntilItEndsOrIsPressedAgain()
	{
		// The fun-fact clip plays from the MainController source, with the music lowered to 0.1.
		Harness h = Opened("Pyramids", "click AudioButton");
		AudioSource music = h.Get<AudioSource>("BGMusic");
		Assert.True(h.Printed("Sound: MainController plays pyramids-ff"));
		Assert.Equal(0.1f, music.volume);
		// By 4.2 s the clip has ended and the music is back at 0.25.
		h.Run("wait 4.2");
		Assert.Equal(0.25f, music.volume);
		// Pressing twice, to start and then stop, also restores 0.25 and leaves the clip stopped.
		h.Run("click AudioButton", "click AudioButton");
		Assert.Equal(0.25f, music.volume);
		Assert.False(h.Get<AudioSource>("MainController").isPlaying);

		// Starting the name clip stops a playing fun-fact clip.
		h.Run("click AudioButton", "click NameAudioButton");
		Assert.False(h.Get<AudioSource>("MainController").isPlaying);
		Assert.True(h.Get<AudioSource>("NameAudio").isPlaying);
	}

	[Fact]
	public void EachSetColoursItsIconsShowsItsTextSwapsTheMapAndPlacesTheTapMe()
	{
		// Choosing a set tints its tab cyan, gives its icon half-alpha white and the others
		// half-alpha black, and moves the buttons; one frame passes first.
		Harness h = Explore(true).Run("track Map_Full", "click AncientButton", "frames 1");
		Assert.Equal(Color.cyan, h.Get<UISprite>("AncientTab").color);
		Assert.Equal(Color.white.WithAlpha(0.5f), h.Get<UISprite>("AncientIcon").color);
		Assert.Equal(Color.black.WithAlpha(0.5f), h.Get<UISprite>("AllIcon").color);
		Assert.Equal(84.5f, Local(h, "AncientButton").x);
		Assert.Equal(66.2f, Local(h, "AllButton").x);
		Assert.True(h.Shown("AncientText"));
		Assert.False(h.Shown("AllText") || h.Shown("LogoAirplane"));
		// Find throws CommandError for an object that isn't in the scene. AllMap has been replaced
		// by AncientMap, and the Eiffel Tower node isn't in the ancient set.
		Assert.Throws<CommandError>(() => h.Find("AllMap(Clone)"));
		Assert.True(h.Shown("AncientMap(Clone)/Nodes/Colosseum"));
		Assert.Throws<CommandError>(() => h.Find("EiffelTower"));
		// With a single set chosen, the aim hint hangs under TapMe. With All it hangs under Nodes
		// at y 0.
		Assert.Equal("TapMe", h.Find("AimHint(Clone)").transform.parent.name);

		foreach (string set in new[] { "Modern", "Natural" })
		{
			h.Run("click " + set + "Button", "frames 1");
			Assert.True(h.Shown(set + "Text") && h.Shown(set + "Map(Clone)") && h.Shown("LogoAirplane"));
			Assert.Equal("TapMe", h.Find("AimHint(Clone)").transform.parent.name);
		}
		h.Run("click AllButton", "frames 1");
		Assert.Equal("Nodes", h.Find("AimHint(Clone)").transform.parent.name);
		Assert.Equal(0f, Local(h, "AimHint(Clone)").y);
		h.NoErrors();
	}

	[Fact]
	public void TappingTheVideoPlaysItsFileFullScreen()
	{
		// A tap on the video plays its file in full screen in a mode that input cancels.
		Harness h = Opened("GrandCanyon", "tap VideoObject(Clone)", "wait 0.1");
		Assert.True(h.Printed("Movie: plays Video/GrandCanyon.m4v full screen (CancelOnInput)"));
	}

	[Fact]
	public void HelpShowsTheARHelpAndHomeLoadsTheMainMenu()
	{
		// In a locked scene, help shows the AR help rather than the digital help.
		Harness h = Explore().Run("click HelpButton");
		Assert.True(h.Shown("ARHelp"));
		Assert.False(h.Shown("DigitalHelp"));
		h.Run("click CloseHelpButton", "click HomeButton");
		// Home loads the mainQ scene.
		Assert.Equal("mainQ", Application.loadedLevelName);
	}

	[Fact]
	public void ThePauseScreenHelpAndMenuButtonsAndTheDottedLinesWork()
	{
		// The pause screen's box-art and chart buttons swap which alignment picture shows.
		Harness h = Explore().Run("click BoxArtButton");
		Assert.True(h.Shown("AlignBoxArt"));
		Assert.False(h.Shown("AlignChart"));
		// The don't-show-tip button and the how-it-works checkbox each store 1 in their
		// PlayerPrefs keys; one frame passes so the help page exists before the checkbox click.
		h.Run("click ChartButton", "click DontShowTipButton", "click HelpButton", "frames 1", "click HowItWorksCheckbox");
		Assert.True(h.Shown("AlignChart"));
		Assert.Equal(1, PlayerPrefs.GetInt("showTip"));
		Assert.Equal(1, PlayerPrefs.GetInt("hideHowItWorksTutorial"));

		// Menu hides the explore UI for the mode menu, and the explore button swaps them back.
		h.Run("click CloseHelpButton", "click MenuButton");
		Assert.False(h.Shown("ExploreModeUI"));
		Assert.True(h.Shown("ModeMenu"));
		h.Run("click ExploreButton");
		Assert.True(h.Shown("ExploreModeUI"));
		Assert.False(h.Shown("ModeMenu"));

		// Called on MainController directly, with no command, to show and hide the dotted line of
		// the flight path.
		MainController.instance.SetObjectDottedLineActive(h.Find("FlightPath"), false);
		Assert.False(h.Shown("DottedLine"));
		MainController.instance.SetObjectDottedLineActive(h.Find("FlightPath"), true);
		Assert.True(h.Shown("DottedLine"));
		h.NoErrors();
	}

	/// <summary>
	/// Index of the active style in toggleLasers, or -1 if none is active. Comparing it before and
	/// after shows whether a tap cycled the style.
	/// </summary>
	static int Laser() { return Array.FindIndex(MainController.instance.toggleLasers, l => l.activeSelf); }

	[Fact]
	public void TheDigitalMapReplacesTheARMapAndItsCameraPansAndZoomsWithinLimits()
	{
		// The digital map replaces the AR map: the AR Pyramids renderer is gone, both digital
		// halves show, and the right half carries its own texture.
		Harness h = Explore(true).Run("click DigitalButton");
		Assert.Null(h.Get<Renderer>("Pyramids"));
		Assert.True(h.Shown("DigitalMap_Left") && h.Shown("DigitalMap_Right"));
		Assert.Equal("DigitalMap_Right", h.Get<Renderer>("DigitalMap_Right").material.mainTexture.name);
		// The laser, pause screen, AR controls and crosshair are off, and the AR and reset buttons
		// show.
		Assert.False(MainController.instance.laserBeam.activeSelf);
		Assert.False(h.Shown("PauseScreen") || h.Shown("ARControls") || h.Shown("Crosshair"));
		Assert.True(h.Shown("ARButton") && h.Shown("ResetCameraButton"));
		// DigitalCamera becomes Camera.main, and the top AR elements aren't in the scene at all.
		Assert.Equal("DigitalCamera", Camera.main.name);
		Assert.Throws<CommandError>(() => h.Find("TopARElements"));

		Transform cam = h.Find("DigitalCamera").transform;
		Camera lens = cam.GetComponent<Camera>();
		// A 200-pixel drag to the right moves the camera to between -6 and -7 on x.
		h.Run("drag 640 360 840 360");
		float step = cam.position.x;
		Assert.InRange(step, -7f, -6f);
		// A pinch of 450 narrows the field of view from 60 to 30. The same drag then moves the
		// camera 1.5 times as far.
		h.Run("pinch 450");
		Assert.Equal(30f, lens.fieldOfView, 1);
		h.Run("drag 640 360 840 360");
		Assert.Equal(step * 1.5f, cam.position.x, 1);
		// Large drags stop at x -15 and z -10 while y stays 12, and a pinch of 1000 stops the
		// field of view at 10.
		h.Run("drag 640 360 1280 360", "drag 640 0 640 720");
		Assert.Equal(new Vector3(-15f, 12f, -10f), cam.position);
		h.Run("pinch 1000");
		Assert.Equal(10f, lens.fieldOfView);

		// Reset returns the camera to (0, 12, 0) with a field of view of 60 after 0.6 s. A pinch
		// of -90 can't widen it past 60.
		h.Run("click ResetCameraButton", "wait 0.6");
		Assert.Equal(new Vector3(0f, 12f, 0f), cam.position);
		Assert.Equal(60f, lens.fieldOfView);
		h.Run("pinch -90");
		Assert.Equal(60f, lens.fieldOfView);
		h.Run("click HelpButton");
		Assert.True(h.Shown("DigitalHelp"));
		Assert.False(h.Shown("ARHelp"));
	}

	[Fact]
	public void AnOpenNodeStopsTheMapGesturesAndATapEndingADragOrPinchIsNoTap()
	{
		// With a node open on the digital map, a drag and a pinch leave the camera in its reset
		// pose.
		Harness h = Explore(true).Run("click DigitalButton", "tap Pyramids", "wait 0.1", "drag 300 360 500 360", "pinch 100");
		Assert.True(h.Shown("TheViewer"));
		Transform cam = h.Find("DigitalCamera").transform;
		Assert.Equal(new Vector3(0f, 12f, 0f), cam.position);
		Assert.Equal(60f, cam.GetComponent<Camera>().fieldOfView);

		// After back, the drag and the pinch move the camera. Each ends without cycling the laser,
		// and only the plain tap that follows cycles it.
		int laser = Laser();
		h.Run("click BackButton", "drag 640 360 840 360", "wait 0.1", "pinch 100", "wait 0.1");
		Assert.NotEqual(0f, cam.position.x);
		Assert.Equal(laser, Laser());
		h.Run("tap 640 650");
		Assert.NotEqual(laser, Laser());
	}

	[Fact]
	public void DigitalAndARSwitchBothWaysAsOftenAsAUserLikes()
	{
		// Two passes check that the switch repeats. Reset runs before ARButton, so the second pass
		// starts at x 0 and the same drag again lands between -6 and -7.
		Harness h = Explore(true);
		Transform cam = h.Find("DigitalCamera").transform;
		for (int entry = 0; entry < 2; entry++)
		{
			h.Run("click DigitalButton", "drag 640 360 840 360");
			Assert.True(h.Shown("DigitalMap") && h.Shown("DigitalControls"));
			Assert.InRange(cam.position.x, -7f, -6f);
			h.Run("click ResetCameraButton", "wait 0.6", "click ARButton");
			Assert.False(h.Shown("DigitalMap") || h.Shown("DigitalCamera") || h.Shown("DigitalControls"));
			Assert.True(h.Shown("ARCamera") && h.Shown("ImageTargets") && h.Shown("ARControls") && h.Shown("Crosshair"));
			Assert.True(h.Shown("PauseScreen") && MainController.instance.laserBeam.activeSelf);
			Assert.Equal("ARCamera", Camera.main.name);
		}
		h.NoErrors();
	}
}
