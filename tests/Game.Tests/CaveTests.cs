/*
 * Plays the cave scene, entered from the LevelSelectGame menu, through a Harness of scripted
 * player commands (gyro poses, taps, clicks, drags, pinches, slides, waits) and checks the
 * objects, colours, camera settings, printed lines and saved prefs that result. Most tests start
 * from Cave, which clears the tracking-demo flag, holds the phone upright, enters and waits before
 * running their own commands. Opened goes one step further and taps ahead until the Great Pyramid
 * viewer is up. MainController.isTrackingDemo is static and shared between tests, so a test that
 * sets it must set it back. Each test ends with h.NoErrors().
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CaveTests
{
	/// <summary>
	/// The pose Cave holds before entering; other tests give slightly turned poses and measure the
	/// view against the one this gives.
	/// </summary>
	const string Upright = "gyro 0.7071 0 0 0.7071";
	/// <summary>
	/// A tap at one fixed screen point; after Cave's pose, Opened taps it once and three seconds
	/// later the viewer shows GreatPyramid(Clone).
	/// </summary>
	const string Ahead = "tap 640 360";

	/// <summary>The cave entered from its menu with the phone upright, with time for the gyro to re-centre, then the commands.</summary>
	static Harness Cave(params string[] commands)
	{
		// The flag is static and survives from one test to the next, so each cave session clears
		// it first.
		MainController.isTrackingDemo = false;
		Harness h = new Harness("LevelSelectGame");
		// Run returns the harness, so the two calls chain: the fixed entry steps run first, then
		// the caller's commands.
		return h.Run(Upright, "click EnterCaveButton", "wait 0.5").Run(commands);
	}

	/// <summary>
	/// Relies on Ahead landing on the Great Pyramid in the default ancient set; every test built on
	/// Opened expects that model.
	/// </summary>
	static Harness Opened(params string[] commands) { return Cave(Ahead, "wait 3").Run(commands); }

	static Camera CaveCamera(Harness h) { return h.Get<Camera>("ARCamera"); }

	/// <summary>
	/// Read straight from PlayerPrefs; the tests expect 1 after the first viewer opened in a fresh
	/// harness and 2 after the second.
	/// </summary>
	static int Viewed() { return PlayerPrefs.GetInt("ObjectsViewed"); }

	[Fact]
	public void EnteringResetsAndShowsTheCaveAndLeavingUndoesIt()
	{
		// Starts from the menu without Cave, under a tilted pose, to show that entering still
		// points the cave camera along +z and that the checkbox click is saved.
		Harness h = new Harness("LevelSelectGame").Run("gyro 0.6533 0.2706 0.2706 0.6533", "click HowItWorksCheckbox");
		h.Run("click EnterCaveButton", "wait 0.5", "click DontShowTipButton");
		Camera cam = CaveCamera(h);
		Assert.True(cam.enabled);
		// The cave camera works at 20°; leaving sets it back to 90, and opening a viewer zooms it
		// into the 9..15 range mid-fade.
		Assert.Equal(20f, cam.fieldOfView);
		Assert.True((cam.transform.forward - Vector3.forward).magnitude < 0.01f);
		Assert.True(h.Shown("AncientWonders") && !h.Shown("ModernWonders") && !h.Shown("NaturalWonders"));
		Assert.Equal(Color.cyan, h.Get<UISprite>("AncientIcon").color);
		Assert.Equal(Color.white, h.Get<UISprite>("NaturalIcon").color);
		Assert.Equal(0.5f, h.Get<Renderer>("Sphere").material.color.a);
		Assert.True(h.Shown("CaveUI") && !h.Shown("MainMenu") && h.Shown("CaveLights"));
		Assert.False(h.Get<Light>("MainLight").enabled);
		// The harness writes prefs to a file under its DataPath as tab-separated key and value, so
		// both clicks must have reached the file, not only memory.
		string saved = File.ReadAllText(Path.Combine(h.DataPath, "PlayerPrefs.txt"));
		Assert.Contains("hideHowItWorksTutorial\t1", saved);
		Assert.Contains("showTip\t1", saved);

		// After exit, a tap ahead and three seconds must not open a Viewer.
		h.Run("click ExitButton", Ahead, "wait 3");
		Assert.False(cam.enabled);
		Assert.Equal(90f, cam.fieldOfView);
		Assert.True(h.Shown("MainMenu"));
		Assert.False(h.Shown("CaveUI") || h.Shown("CaveLights") || h.Shown("Viewer"));
		Assert.True(h.Get<Light>("MainLight").enabled);
		h.Run("click MainMenuButton");
		Assert.Equal("mainQ", Application.loadedLevelName);
		h.NoErrors();
	}

	[Fact]
	public void TappingAWonderFadesToItsViewerAndTheReturnButtonFadesBack()
	{
		// A pose a little off the upright one, so the view starts turned away from +z by the angle
		// off.
		Harness h = Cave("gyro 0.7065 -0.0283 -0.0283 0.7065", "wait 0.5");
		Transform cam = h.Find("ARCamera").transform;
		float off = Vector3.Angle(Vector3.forward, cam.forward);
		h.Run(Ahead, Ahead, "wait 0.5");
		// Tapping the wonder draws the view back toward +z: within half a second at least a
		// quarter of the starting angle has closed.
		Assert.InRange(Vector3.Angle(Vector3.forward, cam.forward), 0f, off * 0.75f);
		UISprite fade = h.Get<UISprite>("Fade");
		// Mid-transition the fade overlay is about half opaque and the camera is zooming in; 2.5 s
		// later the fade is clear and the viewer filled in.
		Assert.InRange(fade.color.a, 0.3f, 0.7f);
		Assert.InRange(CaveCamera(h).fieldOfView, 9f, 15f);
		h.Run("wait 2.5");
		Assert.Equal(0f, fade.color.a);
		Assert.Equal(1, Viewed());
		Assert.Equal("GREAT PYRAMID OF GIZA", h.Text("Viewer/Name"));
		Assert.StartsWith("It was the tallest", h.Text("FunFact"));
		Assert.Equal("Sources: encyclopedia", h.Text("Sources"));
		Assert.True(h.Shown("AncientSymbol") && h.Shown("AncientTitleBar") && !h.Shown("ModernSymbol"));
		Transform model = h.Find("ModelPivot").transform.GetChild(0);
		Assert.Equal("GreatPyramid(Clone)", model.name);
		// The third argument is precision in decimal places, so the model's local y must round to
		// -20.000.
		Assert.Equal(-20f, model.localPosition.y, 3);
		// Opening plays the wonder's name clip, suffix -o; the fun-fact button plays the -ff clip.
		Assert.True(h.Printed("Sound: NameAudio plays greatpyramid-o"));
		Assert.True(h.Shown("FullScreenButton") && h.Shown("RightWing") && h.Shown("DragPinchNotification"));
		Assert.False(h.Shown("CaveUI") || h.Shown("CaveLights") || h.Find("TapMeTutorial").activeSelf);
		Assert.True(h.Get<Light>("MainLight").enabled);

		// Half a second after Return, ViewerControlBlock is shown during the fade back; 2.5 s
		// later it and the viewer are both gone.
		h.Run("click ReturnButton", "wait 0.5");
		Assert.True(h.Shown("ViewerControlBlock"));
		h.Run("wait 2.5");
		Assert.False(h.Shown("Viewer") || h.Shown("ViewerControlBlock"));
		Assert.True(h.Shown("CaveUI") && h.Shown("CaveLights") && !h.Get<Light>("MainLight").enabled);
		Assert.Equal(20f, CaveCamera(h).fieldOfView);
		Assert.Same(h.Find("CaveMainController"), h.Get<UIButtonMessage>("ReturnButton").target);
		// Opening the viewer again raises the count to 2, so it counts each opening.
		h.Run(Ahead, "wait 3");
		Assert.Equal(2, Viewed());
		h.NoErrors();
	}

	[Fact]
	public void AWonderWithoutFunFactOpensFullScreenAndAVideoWonderPlaysItsMovie()
	{
		// The modern set's wonder ahead has no fun fact, so its viewer opens full screen with the
		// full-screen toggle itself hidden.
		Harness h = Cave("click ModernIcon", Ahead, "wait 3");
		Assert.True(h.Shown("FullScreenButtons") && !h.Shown("SplitButtons") && !h.Shown("RightWing"));
		Assert.False(h.Find("FullScreenButton").activeSelf);
		Assert.True(h.Shown("ModernSymbol"));
		// With the tracking-demo flag on, this opening leaves the viewed count at 1; the flag is
		// cleared again straight after.
		MainController.isTrackingDemo = true;
		// This pose turns the view to face +x (as the gyro test shows), where the tap ahead finds
		// the Colosseum.
		h.Run("click ReturnButton", "wait 3", "click AncientIcon", "gyro 0.5 -0.5 -0.5 0.5", "wait 1", Ahead, "wait 3");
		MainController.isTrackingDemo = false;
		Assert.Equal(1, Viewed());
		Assert.Equal("COLOSSEUM", h.Text("Viewer/Name"));
		Assert.Equal("colosseum", h.Get<VideoHandler>("Video(Clone)").path);
		Assert.False(h.Shown("DragPinchNotification"));
		// A tap left of Ahead reaches the video and plays the colosseum movie from Video/.
		h.Run("tap 320 360", "wait 0.2");
		Assert.True(h.Printed("Movie: plays Video/colosseum.m4v"));
		h.Run("click ModelToggleButton", "wait 1");
		Transform model = h.Find("ModelPivot").transform.GetChild(0);
		Quaternion still = model.rotation;
		h.Run("drag 300 360 420 360");
		Assert.NotEqual(still, model.rotation);
		h.NoErrors();
	}

	[Fact]
	public void TheViewersControlsSpinZoomSwitchAndSpeak()
	{
		// The drag from 300 to 420 spins the model and stops PlanetRotate; a drag from 900 to 1100
		// leaves the rotation unchanged.
		Harness h = Opened("drag 300 360 420 360");
		Transform pivot = h.Find("ModelPivot").transform;
		Quaternion spun = pivot.GetChild(0).rotation;
		Assert.NotEqual(Quaternion.identity, spun);
		Assert.False(h.Get<PlanetRotate>("ModelPivot").enabled);
		h.Run("drag 900 360 1100 360");
		Assert.Equal(spun, pivot.GetChild(0).rotation);
		// From scale 1, a pinch of 30 gives 1.3; the pinch of 300 and the two of -90 show the
		// scale held to 2 above and 0.5 below.
		h.Run("pinch 30 320 360");
		Assert.Equal(1.3f, pivot.localScale.x, 2);
		h.Run("pinch 300 320 360");
		Assert.Equal(2f, pivot.localScale.x);
		h.Run("pinch -90 320 360", "pinch -90 320 360");
		Assert.Equal(0.5f, pivot.localScale.x);

		h.Run("click FullScreenButton");
		Assert.True(h.Shown("FullScreenButtons") && !h.Shown("RightWing"));
		// Full screen centres the pivot at x 0; back in split view it sits at -320.
		Assert.Equal(0f, pivot.localPosition.x);
		h.Run("click CameraButton");
		Assert.True(h.Shown("ExitCameraButton"));
		// Camera mode makes the background sphere fully transparent and turns off the disk and the
		// cave camera; exiting brings both back with the split buttons.
		Assert.Equal(0f, h.Get<Renderer>("SphereBG").material.color.a);
		Assert.False(h.Get<Renderer>("Disk").enabled || CaveCamera(h).enabled);
		h.Run("click ExitCameraButton");
		Assert.True(h.Get<Renderer>("Disk").enabled && CaveCamera(h).enabled);
		Assert.True(h.Shown("SplitButtons") && !h.Shown("ExitCameraButton"));
		Assert.Equal(-320f, pivot.localPosition.x);

		h.Run("click ModelToggleButton");
		Assert.Equal("Video(Clone)", pivot.GetChild(0).name);
		h.Run("click ModelToggleButton");
		Assert.Equal("GreatPyramid(Clone)", pivot.GetChild(0).name);
		// The fun-fact button toggles: the first click plays greatpyramid-ff on
		// CaveMainController's source, the second stops it.
		h.Run("click ReadFunFactButton");
		Assert.True(h.Printed("Sound: CaveMainController plays greatpyramid-ff"));
		Assert.True(h.Get<AudioSource>("CaveMainController").isPlaying);
		h.Run("click ReadFunFactButton");
		Assert.False(h.Get<AudioSource>("CaveMainController").isPlaying);
		// Counts the name plays so far (opening already played one) so the button's play shows as
		// exactly one more.
		int said = h.Lines.FindAll(l => l.Contains("NameAudio plays")).Count;
		h.Run("click NameAudioButton");
		Assert.Equal(said + 1, h.Lines.FindAll(l => l.Contains("NameAudio plays")).Count);
		h.NoErrors();
	}

	[Fact]
	public void SetsShowOneAtATimeAndTheLabelSwitchSlidesByClickAndDrag()
	{
		Harness h = Cave("click NaturalIcon");
		Assert.True(h.Shown("NaturalWonders") && !h.Shown("AncientWonders") && !h.Shown("ModernWonders"));
		Assert.Equal(Color.cyan, h.Get<UISprite>("NaturalIcon").color);
		Assert.Equal(Color.white, h.Get<UISprite>("AncientIcon").color);
		h.Run("click ModernIcon");
		Assert.True(h.Shown("ModernWonders") && !h.Shown("NaturalWonders"));

		Transform bg = h.Find("ToggleBG").transform;
		// Clicking OffText slides the switch background to x 93 in 0.6 s and hides labels in every
		// set, checked on one modern and one ancient wonder.
		h.Run("click OffText", "wait 0.6");
		Assert.False(h.Find("EiffelTower/Label").activeSelf || h.Find("GreatPyramid/Label").activeSelf);
		Assert.Equal(93f, bg.localPosition.x);
		Assert.Equal(Color.white, h.Get<UILabel>("OffText").color);
		// Leftward from 1148 to 1075 turns labels on and slides to -5; rightward from 1060 to 1130
		// turns them off; a rightward drag while already off keeps them off at 93.
		h.Run("drag 1148 660 1075 660", "wait 0.6");
		Assert.True(h.Shown("EiffelTower/Label"));
		Assert.Equal(-5f, bg.localPosition.x);
		h.Run("drag 1060 660 1130 660", "wait 0.6");
		Assert.False(h.Shown("EiffelTower/Label"));
		h.Run("drag 980 660 1060 660", "wait 0.6");
		Assert.False(h.Shown("EiffelTower/Label"));
		Assert.Equal(93f, bg.localPosition.x);

		h.Run("slide TransparencySlider 0.2");
		Assert.Equal(0.2f, h.Get<Renderer>("Sphere").material.color.a);
		h.Run("click IconNamesCheckbox");
		Assert.False(h.Shown("IconNames"));
		// Back on the menu, SphereSlider sets the alpha of the same Sphere material.
		h.Run("click ExitButton", "slide SphereSlider 0.3");
		Assert.Equal(0.3f, h.Get<Renderer>("Sphere").material.color.a);
		h.NoErrors();
	}

	[Fact]
	public void TheGyroTurnsTheViewAndAnIdleViewPromptsToLookAround()
	{
		// At 4 s after entry no prompt; by 5.5 s, with the tip dismissed, it is up without its
		// Phone child, and six seconds later it has gone.
		Harness h = Cave("wait 4");
		Assert.False(h.Shown("LookAroundPrompt"));
		h.Run("wait 1.5", "click GotItButton");
		Assert.True(h.Shown("LookAroundPrompt"));
		Assert.Null(h.Find("LookAroundPrompt").transform.Find("Phone"));
		h.Run("wait 6");
		Assert.False(h.Shown("LookAroundPrompt"));
		Transform cam = h.Find("ARCamera").transform;
		// Straight after the new pose the view is only part way to +x; a second later it faces +x,
		// so the gyro turn is eased over time.
		h.Run("gyro 0.5 -0.5 -0.5 0.5");
		Assert.InRange(Vector3.Angle(Vector3.forward, cam.forward), 10f, 80f);
		h.Run("wait 1");
		Assert.True((cam.forward - Vector3.right).magnitude < 0.01f);
		h.NoErrors();
	}

	[Fact]
	public void TheDPadTurnsTheViewWithinItsRangeUprightAndGivesBackToTheGyro()
	{
		// The pad drag turns the view 75..81° toward +x; on release the dongle is back at the pad
		// centre, the pad green and the gyro off until GyroButton is clicked.
		Harness h = Cave("drag 140 140 440 140 1");
		Transform cam = h.Find("ARCamera").transform;
		Assert.InRange(Vector3.Angle(Vector3.forward, cam.forward), 75f, 81f);
		Assert.True(cam.forward.x > 0f);
		Assert.Equal(Vector3.zero, h.Find("Dongle").transform.localPosition);
		Assert.Equal(Color.green, h.Get<UISprite>("PadBackground").color);
		Assert.True(h.Shown("GyroButton"));
		Assert.False(h.Get<GyroController>("ARCamera").enabled);
		// Dragging upward lifts the view above the horizon while its up vector still points up.
		h.Run("drag 140 140 140 300 5", "wait 1");
		Assert.True(cam.forward.y > 0.5f && cam.up.y > 0.5f);
		h.Run("click GyroButton");
		Assert.True(h.Get<GyroController>("ARCamera").enabled);
		Assert.Equal(Color.red, h.Get<UISprite>("PadBackground").color);
		Assert.False(h.Shown("GyroButton"));
		h.NoErrors();
	}

	[Fact]
	public void TheMenuGlobeFollowsTheGyroAndTheBackKeyRecentresIt()
	{
		// One frame after the pose the globe has turned away from a fixed z -90 turn; a second
		// later it has not drifted, and Escape brings it to identity.
		Harness h = new Harness("LevelSelectGame").Run("gyro 0 0.3827 0 0.9239", "frames 1");
		Transform globe = h.Find("Globe").transform;
		Quaternion turned = globe.rotation;
		Assert.NotEqual(Quaternion.Euler(0f, 0f, -90f), turned);
		h.Run("wait 1");
		Assert.Equal(turned, globe.rotation);
		h.Run("key Escape", "frames 1");
		Assert.True(Quaternion.Angle(Quaternion.identity, globe.rotation) < 0.01f);
		h.NoErrors();
	}

	[Fact]
	public void ThePictureShowsACopyThatDragsAndScalesWithTheCaveCameraOff()
	{
		// The picture holds a clone of the viewer's model clone, hence the doubled suffix, and
		// turns the cave camera off until closed.
		Harness h = Opened("click PictureButton");
		Transform copy = h.Find("PicturePivot").transform;
		Assert.Equal("GreatPyramid(Clone)(Clone)", copy.GetChild(0).name);
		Assert.False(CaveCamera(h).enabled);
		h.Run("drag 640 360 800 400");
		// The copy moves by the drag's screen delta: 800-640 = 160 and 400-360 = 40.
		Assert.Equal(new Vector3(160f, 40f, 0f), copy.localPosition);
		h.Run("pinch 100");
		// A pinch of 100 gives 1.1; ten pinches of -95 stop at 0.25 and one of 2000 at 2, the
		// copy's scale limits.
		Assert.Equal(1.1f, copy.localScale.x, 2);
		for (int i = 0; i < 10; i++) h.Run("pinch -95");
		Assert.Equal(0.25f, copy.localScale.x);
		h.Run("pinch 2000");
		Assert.Equal(2f, copy.localScale.x);
		h.Run("click ClosePictureButton");
		Assert.True(CaveCamera(h).enabled);
		h.NoErrors();
	}
}
