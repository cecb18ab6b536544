// The seek-and-find game (scene GameMode) played from the player, one job a test.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh GameMode harness through Game, reaches the chase with Play and reads
/// game state through the static GameController.instance, keyed by the names of nodes and screen
/// objects.
/// </summary>
public class ChaseTests
{
	/// <summary>
	/// beforeStart writes the mission, the digital-mode switch and that mission's stored rating
	/// into PlayerPrefs before the scene starts; rating lets a test seed an earlier best, as the
	/// escape test does with 3.
	/// </summary>
	static Harness Game(int mission, bool digital = false, int rating = 0)
	{
		return new Harness("GameMode", beforeStart: () =>
		{
			PlayerPrefs.SetInt("GameMission", mission);
			PlayerPrefs.SetInt("StartDigitalMode", digital ? 1 : 0);
			PlayerPrefs.SetInt("Mission" + mission + "Rating", rating);
		});
	}

	/// <summary>
	/// A property, so each read gets the instance of the harness now running.
	/// </summary>
	static GameController Controller { get { return GameController.instance; } }

	/// <summary>
	/// The name of the place the current clue points to; tests aim at or tap it by this name.
	/// </summary>
	static string Destination { get { return Controller.currentDestination.name; } }

	/// <summary>Through the case file, the monologue, the phone and the help page to the chase.</summary>
	static void Play(Harness h)
	{
		// Each click is on a screen the one before brings up, so the order matters.
		h.Run("click NextButton", "click StartButton", "click HomeButton", "click CloseHelpButton");
	}

	/// <summary>The destination found at once (a wide catch zone), the spinner stopped as soon as it can be.</summary>
	static void Capture(Harness h)
	{
		Play(h);
		// 1.5 s of aim registers the find, 10 s lets the catch bar reach 0.9, and 8 s after the
		// stop reaches the game-over screen, which the tests see at 7.
		h.Run("track MainMap", "aim " + Destination, "wait 1.5", "click TransferButton", "wait 10", "click StopSpinnerButton", "wait 8");
	}

	/// <summary>
	/// InvariantCulture keeps the decimal point a dot whatever the machine's culture, e.g. "wait
	/// 1.25".
	/// </summary>
	static string Wait(float seconds) { return "wait " + seconds.ToString(CultureInfo.InvariantCulture); }

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Within 0.01, with both vectors in the failure message.
		Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
	}

	/// <summary>The turn of an object about its z axis, -180..180 degrees.</summary>
	static float Angle(Harness h, string name)
	{
		// localEulerAngles gives 0..360, so e.g. 350 becomes -10.
		float z = h.Find(name).transform.localEulerAngles.z;
		return z > 180 ? z - 360 : z;
	}

	[Fact]
	public void ANewGamePlaysTheMissionAndSendsTheFirstClue()
	{
		Harness h = Game(3);
		// Mission 3: of seven numbered copies of each part, only index 3 is active.
		Assert.True(h.Printed("Sound: BGMusic plays Mission3"));
		Assert.Equal("Agent, the thief took the Sun Mask from the Pyramids of Giza. Follow the plane and catch the thief!", h.Text("MonologueText"));
		foreach (string part in new[] { "MonologuePicture", "StolenLabel", "StolenPreview", "RecoveredLabel", "RecoveredPreview", "CapturedPhoto" })
			for (int i = 0; i < 7; i++) Assert.Equal(i == 3, h.Find(part + i).activeSelf);
		Assert.Equal("STOLEN: THE SUN MASK", h.Text("StolenLabel3"));
		Assert.True(h.Shown("IntroScreen"));
		// The mission starts with Pyramids as the last place and a different first destination;
		// the controller's clip is that place's lower-case name plus -q.
		Assert.Equal("Pyramids", Controller.lastDestination.name);
		Assert.NotEqual("Pyramids", Destination);
		Assert.Equal(Destination.ToLower() + "-q", h.Get<AudioSource>("GameController").clip.name);
		Assert.StartsWith("Subject: ", h.Text("10_Mail(Clone)/Subject"));
		Assert.True(h.Get<UIGrid>("MailHolder").repositionNow);
		Assert.True(h.Printed("Animation: PhoneButton plays Ring") && h.Printed("Animation: RaiseTab plays Ring"));
		// Outside digital mode the AR camera, image targets, pause screen and map model are on and
		// the digital camera off.
		Assert.True(h.Shown("ARCamera/Camera") && Controller.imageTargets.activeSelf && h.Shown("PauseScreen") && h.Shown("MapModel"));
		Assert.False(Controller.DigitalCamera.activeSelf);
		h.NoErrors();
	}

	[Fact]
	public void DigitalModeShowsTheMapHalvesAndItsCameraPansZoomsAndResets()
	{
		Harness h = Game(0, digital: true);
		Assert.True(h.Shown("MapLeft") && h.Shown("MapRight") && Controller.DigitalCamera.activeSelf);
		Assert.Equal("DigitalMap_Right", h.Find("MapRight").renderer.material.mainTexture.name);
		Assert.False(Controller.imageTargets.activeSelf || h.Shown("PauseScreen") || h.Shown("ARCamera/Camera"));
		// In digital mode the Pyramids node has no Renderer.
		Assert.Null(h.Find("Pyramids").GetComponent<Renderer>());
		Camera cam = h.Get<Camera>("DigitalCamera");
		// Before Play a drag and a pinch leave the digital camera at (0,16,0) and 60°.
		h.Run("drag 640 360 340 360", "pinch 300");
		Assert.Equal(new Vector3(0f, 16f, 0f), cam.transform.position);
		Assert.Equal(60f, cam.fieldOfView);

		Play(h);
		// After Play a far-left drag stops at x 15 and a large pinch at 10°; the reset, a second
		// and an outward pinch give back the start.
		h.Run("drag 640 360 -1000 360");
		Assert.Equal(15f, cam.transform.position.x);
		h.Run("pinch 2000");
		Assert.Equal(10f, cam.fieldOfView);
		Assert.True(h.Shown("ArrowSprite"));
		h.Run("click ResetCameraButton", "wait 1", "pinch -90");
		Assert.Equal(new Vector3(0f, 16f, 0f), cam.transform.position);
		Assert.Equal(60f, cam.fieldOfView);
		Assert.False(h.Shown("ArrowSprite"));
		h.NoErrors();
	}

	[Fact]
	public void ThePhoneOpensTheClueMailAndGoesBackOneScreenAtATime()
	{
		Harness h = Game(1);
		// 1.5 s after Start the phone is up with a new-mail alert.
		h.Run("click NextButton", "click StartButton", "wait 1.5");
		Assert.True(h.Printed("Animation: Phone plays PhoneUp") && h.Shown("NewMailAlert") && Controller.phoneObject.phoneIsUp);
		h.Run("click MailButton", "click 10_Mail(Clone)");
		// The message is the destination's fun fact upper-cased, then a blank line and a
		// black-tagged postscript.
		Assert.Equal(Controller.currentDestination.mNodeData.funFact.ToUpper() + "\n\n[000000]PS - I sent you some other help on your phone, check your GPS!", h.Text("MailMessage"));
		Assert.False(h.Shown("NewMailIcon"));
		h.Run("click ReadFunFactButton");
		AudioSource music = h.Get<AudioSource>("BGMusic");
		// Reading the fun fact ducks the music from 0.25 to 0.1; a second click restores it.
		Assert.Equal(0.1f, music.volume);
		h.Run("click ReadFunFactButton");
		Assert.Equal(0.25f, music.volume);

		// Back steps one screen at a time: mail to list, now marked opened; list to home; home
		// lowers the phone to the help screen.
		h.Run("click BackButton");
		Assert.True(h.Shown("10_Mail(Clone)/Opened") && !h.Shown("10_Mail(Clone)/Unopened"));
		h.Run("click BackButton");
		Assert.True(h.Shown("HomeScreen") && !h.Shown("NewMailAlert"));
		h.Run("click BackButton");
		Assert.True(h.Printed("Animation: Phone plays PhoneDown") && h.Shown("HelpScreen") && !Controller.phoneObject.phoneIsUp);

		h.Run("click CloseHelpButton", "click PhoneButton", "click GPSButton", "click PlayHintButton");
		Assert.Equal(0.1f, music.volume);
		h.Run("click StopHintButton");
		Assert.Equal(0.25f, music.volume);
		// Left to play out for 4 s, the hint returns the volume to 0.25 without Stop.
		h.Run("click PlayHintButton", "wait 4");
		Assert.Equal(0.25f, music.volume);
		h.Run("click HomeButton");
		Assert.True(h.Shown("HomeScreen") && !h.Shown("GPSMenu") && !h.Shown("HelpScreen"));
		Assert.Single(h.Lines, l => l.Contains("plays YouHaveMail"));
		h.NoErrors();
	}

	[Fact]
	public void TheFlightRunsWhileTheMapIsSeenAndNoScreenIsUp()
	{
		Harness h = Game(0);
		Play(h);
		h.Run("wait 1");
		// No progress before a sheet is tracked.
		Assert.Equal(0f, Controller.progressionPercentage);
		h.Run("track MainMap");
		Assert.False(h.Shown("PauseScreen"));
		Assert.True(h.Printed("Sound: plays Airplane"));
		// The flight takes 2 s per unit of distance between last and current place: at distance 10
		// it takes 20 s, so after 10 s progress is about 0.5.
		float seconds = 2f * Vector3.Distance(Controller.lastDestination.transform.position, Controller.currentDestination.transform.position);
		h.Run(Wait(seconds / 2));
		float p = Controller.progressionPercentage;
		Assert.InRange(p, 0.48f, 0.52f);
		// The plane sits at the trail curve's point for p, and trail index 24 lies at 24/25 of p
		// along it.
		Near(PlaneTrail.PointAtTime(p), Controller.airplaneObject.localPosition);
		Vector3[] trail = h.Get<LineRenderer>("PlaneTrail").positions;
		Near(PlaneTrail.PointAtTime(p * 24 / 25), trail[24]);
		// The fuel needle turns 100° over the flight from about -50 at the start, so at p 0.5 it
		// reads about 0.
		Assert.InRange(Angle(h, "FuelNeedle"), 100 * p - 51, 100 * p - 49);

		// With the phone up the flight stops: progress is unchanged after 2 s.
		h.Run("click PhoneButton", "wait 2");
		Assert.Equal(p, Controller.progressionPercentage);
		// The rest of the flight less 0.5 s leaves the hint hidden; 0.6 s more passes arrival and
		// shows it on the destination.
		h.Run("click HomeButton", Wait(seconds / 2 - 0.5f));
		Assert.False(h.Shown("DestinationHint"));
		h.Run("wait 0.6");
		Assert.True(h.Shown("DestinationHint"));
		Assert.Equal(Controller.currentDestination.transform.localPosition, h.Find("DestinationHint").transform.localPosition);
		Assert.Single(h.Lines, l => l.Contains("plays Airplane"));
		h.NoErrors();
	}

	[Fact]
	public void PointingAtTheDestinationShowsItAndStartsTheNextFlight()
	{
		Harness h = Game(2);
		Play(h);
		h.Run("track MainMap");
		Node found = Controller.currentDestination;
		// Any node other than the current and the last destination is a wrong place.
		Node wrong = Controller.allNodes.First(n => n != found && n != Controller.lastDestination);
		h.Run("aim " + wrong.name, "wait 1.5");
		Assert.Equal(wrong.mNodeData.mDisplayName, h.Text("NodeName"));
		Assert.Single(Controller.negativeFeedbackArray, g => g.activeSelf);
		Assert.True(h.Printed("Animation: WrongChoice plays Shake") && h.Printed("Sound: plays WrongPlace"));
		// A wrong aim on the tracked map shakes and shows one negative feedback, but costs no fuel
		// and finds nothing.
		Assert.False(h.Printed("LosingFuel") || h.Shown("FoundDestinationScreen"));

		h.Run("aim MapModel", "aim " + found.name, "wait 1.5");
		Assert.True(h.Printed("Sound: plays RightPlace") && h.Shown("FoundDestinationScreen"));
		Assert.Equal(found.mNodeData.funFact, h.Text("FunFact"));
		Assert.Equal(found.mNodeData.mDisplayName, h.Text("PlaceName"));
		// Finding moves on at once: the found node becomes lastDestination and a new current one
		// is picked.
		Assert.Equal(found, Controller.lastDestination);
		Assert.NotEqual(found, Controller.currentDestination);
		h.Run("wait 3", "click MailButton");
		// ZoomCamera hovers 5 units above the found node; 09_Mail sits at y 0 and 10_Mail one row
		// down at -64.
		Near(found.transform.localPosition + Vector3.up * 5f, h.Find("ZoomCamera").transform.localPosition);
		Assert.Equal(0f, h.Find("09_Mail(Clone)").transform.localPosition.y);
		Assert.Equal(-64f, h.Find("10_Mail(Clone)").transform.localPosition.y);
		h.NoErrors();
	}

	[Fact]
	public void EachRoundPicksAPlaceNotYetVisitedAndNamesItsLocation()
	{
		Dictionary<string, string> where = new Dictionary<string, string> { { "StatueOfLiberty", "North America" },
			{ "MachuPicchu", "South America" }, { "EiffelTower", "Europe" }, { "Pyramids", "Africa" }, { "GreatWall", "Asia" },
			{ "OperaHouse", "Australia" }, { "Galapagos", "East Pacific Ocean" } };
		// SelectNode is called directly six times; each new destination must differ from the last,
		// never be SouthPole, never repeat, and OperaHouse must be among them.
		Harness h = Game(6, digital: true);
		List<Node> seen = new List<Node>();
		for (int round = 0; round < 6; round++)
		{
			Node next = Controller.currentDestination;
			Assert.NotEqual(Controller.lastDestination, next);
			Assert.NotEqual("SouthPole", next.name);
			Assert.DoesNotContain(next, seen);
			seen.Add(next);
			Controller.SelectNode(next);
			// Two frames before reading the location label.
			h.Run("frames 2");
			Assert.Equal(where[next.name], h.Text("PlaceLocation"));
		}
		Assert.Contains(seen, n => n.name == "OperaHouse");
		h.NoErrors();
	}

	[Fact]
	public void AWrongPlaceOnTheScreenMapCostsAQuarterOfTheFlight()
	{
		Harness h = Game(4, digital: true);
		Play(h);
		h.Run("wait 2");
		string wrong = Controller.allNodes.First(n => n != Controller.currentDestination && n != Controller.lastDestination).name;
		float before = Controller.progressionPercentage;
		h.Run("tap " + wrong, "frames 2");
		// In digital mode a wrong tap costs a quarter of the flight, so progress jumps by
		// 0.24..0.27.
		Assert.InRange(Controller.progressionPercentage - before, 0.24f, 0.27f);
		Assert.Single(Controller.negativeFeedbackArray, g => g.activeSelf);
		// Three more wrong taps push progress past 0.99, which shows the hint; tapping it finds
		// the place, and each of the four taps played LosingFuel.
		h.Run("tap " + wrong, "frames 1", "tap " + wrong, "frames 1", "tap " + wrong, "frames 2");
		Assert.True(Controller.progressionPercentage > 0.99f);
		Assert.True(h.Shown("DestinationHint"));
		h.Run("tap DestinationHint", "frames 1");
		Assert.True(h.Shown("FoundDestinationScreen"));
		Assert.Equal(4, h.Lines.Count(l => l.Contains("plays LosingFuel")));
		h.NoErrors();
	}

	[Fact]
	public void TapsOnTheIntroAndFoundDestinationScreensDoNotReachTheMapBehind()
	{
		Harness h = Game(3, digital: true);
		// A tap on the map during the intro neither selects a node nor costs fuel.
		h.Run("tap EiffelTower", "frames 2");
		Assert.False(h.Printed("SELECTNODE") || h.Printed("LosingFuel"));
		Play(h);
		h.Run("wait 2", "tap " + Destination, "frames 2");
		Assert.True(h.Shown("FoundDestinationScreen"));
		Node next = Controller.currentDestination;
		// A tap on the new destination while the found screen is up does not count, so RightPlace
		// plays only once.
		h.Run("tap " + next.name, "frames 2");
		Assert.Equal(next, Controller.currentDestination);
		Assert.Single(h.Lines, l => l.Contains("plays RightPlace"));
		h.NoErrors();
	}

	[Fact]
	public void StoppingTheSpinnerInTheGreenCatchesTheThiefAndRatesTheMission()
	{
		Harness h = Game(1);
		Play(h);
		h.Run("track MainMap", "aim " + Destination, "wait 1.5", "click TransferButton", "wait 4");
		float bar = h.Get<UISlider>("CatchBar").sliderValue;
		// 4 s after Transfer the bar is 0.4..0.5; the meter needle turns 100° over the bar, from
		// -45 at 0.
		Assert.InRange(bar, 0.4f, 0.5f);
		Assert.InRange(Angle(h, "MeterNeedle"), 100 * bar - 46, 100 * bar - 44);
		h.Run("wait 6");
		// At 10 s the bar stops at 0.9, the spinner is scaled to (2,2,1) and the stop button
		// replaces Transfer.
		Assert.Equal(0.9f, h.Get<UISlider>("CatchBar").sliderValue, 3);
		Assert.Equal(new Vector3(2f, 2f, 1f), h.Find("Spinner").transform.localScale);
		Assert.True(h.Shown("StopSpinnerButton") && !h.Shown("TransferButton"));
		h.Run("wait 2");
		Assert.Equal(1f, h.Get<GameFoundDestinationScreen>("FoundDestinationScreen").spinnerSpinSpeed, 3);
		h.Run("click StopSpinnerButton", "wait 3");
		// Spin speed reaches 1 by 12 s and falls to 0 within 3 s of the stop; 4 s more brings
		// capture and game over.
		Assert.Equal(0f, h.Get<GameFoundDestinationScreen>("FoundDestinationScreen").spinnerSpinSpeed);
		h.Run("wait 4");
		Assert.True(h.Printed("Sound: plays Captured") && h.Shown("GameOverScreen") && !h.Shown("FoundDestinationScreen"));
		// No attempts and a time under a minute give three stars, saved as rating 3.
		Assert.Equal("0", h.Text("Attempts"));
		Assert.Matches("^00:[0-5][0-9]$", h.Text("Time"));
		Assert.Equal(Vector3.one, h.Find("ThreeStars").transform.localScale);
		Assert.Equal(Vector3.zero, h.Find("TwoStars").transform.localScale);
		Assert.Equal(3, PlayerPrefs.GetInt("Mission1Rating"));
		h.NoErrors();
	}

	[Fact]
	public void AnEscapeBringsThePhoneBackAndALaterCatchKeepsTheBetterRating()
	{
		Harness h = Game(2, rating: 3);
		Play(h);
		// Waiting 30 s lets the flight finish so the hint can be aimed at; this time the bar reads
		// 0.1 at the stop and the thief escapes, counting one attempt.
		h.Run("track MainMap", "wait 30", "aim DestinationHint", "click TransferButton", "wait 9", "click StopSpinnerButton", "wait 4");
		Assert.Equal(0.1f, h.Get<UISlider>("CatchBar").sliderValue, 3);
		Assert.True(h.Printed("Sound: plays Escaped") && h.Shown("NewClueButton") && h.Shown("EscapedText"));
		Assert.Equal(1, Controller.attemptsToCatch);
		h.Run("click NewClueButton");
		Assert.True(Controller.phoneObject.phoneIsUp && !h.Shown("FoundDestinationScreen"));

		// The second catch, after one attempt, shows two stars, but the saved rating keeps the
		// seeded 3.
		h.Run("click HomeButton", "aim MapModel", "aim " + Destination, "wait 1.5", "click TransferButton", "wait 10", "click StopSpinnerButton", "wait 9");
		Assert.Equal("1", h.Text("Attempts"));
		Assert.Equal(Vector3.one, h.Find("TwoStars").transform.localScale);
		Assert.Equal(3, PlayerPrefs.GetInt("Mission2Rating"));
		h.NoErrors();
	}

	[Fact]
	public void AfterTheCatchThePhotoEnlargesAndTheJournalOpensOnTheNextMission()
	{
		Harness h = Game(5);
		Capture(h);
		Transform photo = h.Find("Photo").transform;
		h.Run("click PhotoButton", "wait 1");
		Assert.Equal(Vector3.one * 2.5f, photo.localScale);
		Assert.Equal(Vector3.zero, photo.localPosition);
		Assert.Equal(Vector3.one, h.Find("PhotoBackdrop").transform.localScale);
		h.Run("click PhotoButton", "wait 1");
		Assert.Equal(Vector3.one, photo.localScale);
		Assert.Equal(h.Find("PhotoSmallPlace").transform.localPosition, photo.localPosition);
		h.Run("click JournalButton");
		// The journal loads GameLevelSelect with NextJournalMission one past the mission played.
		Assert.True(h.Printed("== Scene GameLevelSelect =="));
		Assert.Equal(6, PlayerPrefs.GetInt("NextJournalMission"));
		h.NoErrors();
	}

	[Fact]
	public void ReplayReloadsTheGameAndQuittingClearsTheNextMission()
	{
		Harness h = Game(0);
		Capture(h);
		// Seeded so the quit below can be seen to clear it.
		PlayerPrefs.SetInt("NextJournalMission", 4);
		h.Run("click ReplayButton");
		// Replay loads GameMode a second time, counted by the scene banner lines.
		Assert.Equal(2, h.Lines.Count(l => l.Contains("== Scene GameMode ==")));
		Assert.True(h.Shown("IntroScreen") && h.Shown("PauseScreen") && !h.Shown("GameOverScreen"));
		h.Run("click NextButton", "click StartButton", "click QuitButton", "click QuitYesButton");
		Assert.True(h.Printed("== Scene mainQ =="));
		Assert.Equal(0, PlayerPrefs.GetInt("NextJournalMission"));
		h.NoErrors();
	}

	[Fact]
	public void LosingEverySheetPausesTheDemoSheetGoesOnAndThePauseScreenSwitchesItsPages()
	{
		Harness h = Game(0);
		h.Run("track MainMap", "track MapPieceWest", "lose MainMap");
		// With MapPieceWest still tracked after MainMap is lost, the pause screen stays hidden;
		// only losing both pauses.
		Assert.False(h.Shown("PauseScreen"));
		h.Run("lose MapPieceWest");
		Assert.True(h.Shown("PauseScreen"));
		h.Run("click DemoButton");
		Assert.True(h.Shown("DemoImage") && h.Shown("DemoText") && !h.Shown("PuzzleImage") && !h.Shown("PuzzleText"));
		h.Run("click PuzzleButton");
		Assert.True(h.Shown("PuzzleImage") && h.Shown("PuzzleText") && !h.Shown("DemoImage"));
		// Tracking DemoSheet alone lifts the pause.
		h.Run("track DemoSheet");
		Assert.False(h.Shown("PauseScreen"));
		h.NoErrors();
	}
}
