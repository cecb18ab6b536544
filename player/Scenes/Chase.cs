// Scene GameMode: the seek-and-find game. The printed map's sheets with the AR camera, or the
// on-screen map with its own camera; the world holder with the map nodes, the plane and its trail;
// the screens, the phone and the HUD that GameController, GamePhone and GameFoundDestinationScreen
// drive, with an entry per mission the journal offers (0..9) in every per-mission array.
using System;
using System.Linq;
using UnityEngine;
using Vuforia;
using static Build;

public static partial class Scenes
{
	/// <summary>The map nodes: object name, shown name, where, place on the map (x, z), fun fact.</summary>
	static readonly (string name, string shown, NodeData.Location where, float x, float z, string fact)[] chaseNodes =
	{
		("StatueOfLiberty", "Statue of Liberty", NodeData.Location.NorthAmerica, -9f, 4f, "My torch has welcomed ships for over a hundred years."),
		("MachuPicchu", "Machu Picchu", NodeData.Location.SouthAmerica, -6f, -4f, "I am a city of stone high in the mountains."),
		("EiffelTower", "Eiffel Tower", NodeData.Location.Europe, 0f, 5f, "I grow taller in the summer heat."),
		("Pyramids", "Pyramids of Giza", NodeData.Location.Africa, 2f, 1f, "I am the last wonder of the ancient world still standing."),
		("GreatWall", "Great Wall", NodeData.Location.Asia, 8f, 4f, "I wind across mountains for thousands of miles."),
		("OperaHouse", "Sydney Opera House", NodeData.Location.Australia, 8.5f, -5f, "My roofs look like sails on the harbour."),
		("SouthPole", "South Pole", NodeData.Location.Antarctica, 2f, -8f, "Every way you walk from me is north."),
		("Galapagos", "Galapagos Islands", NodeData.Location.PacificOceanEast, -12f, -2f, "Giant tortoises live on my islands."),
	};

	/// <summary>What the thief stole in each mission; mission i's object was taken from node i, round the nodes.</summary>
	static readonly string[] chaseLoot = { "Torch", "Golden Llama", "Beacon", "Sun Mask", "Jade Dragon", "Opera Score", "Compass", "Shell", "Lantern", "Crown" };

	/// <summary>
	/// Registers the clips and textures the GameMode scene loads by name. The music clips are named
	/// Music/Mission0 to Music/Mission9, one per entry of chaseLoot, which are the same names
	/// GameMode hands to the controller. Each node gets a clue clip named from its object name in
	/// lower case plus "-q", for instance "statueofliberty-q".
	/// </summary>
	static void GameModeAssets()
	{
		for (int i = 0; i < chaseLoot.Length; i++) Clip("Music/Mission" + i, 60f);
		foreach (var n in chaseNodes) Clip(n.name.ToLower() + "-q", 3f);
		Texture("DigitalMap_Left");
		Texture("DigitalMap_Right");
	}

	/// <summary>
	/// Builds the whole GameMode scene. The order of the Chase calls matters. ChaseWorld must come
	/// before ChaseHud, which reads game.airplaneObject. ChasePhone must come before ChaseHud and
	/// ChaseScreens, which use game.phoneObject. ChaseScreens must come before ChaseExtras, which
	/// reads game.pauseScreen and the phone's gpsMenu.
	/// </summary>
	static void GameMode()
	{
		GameObject music = Obj("BGMusic");
		AudioSource bg = Audio(music);
		bg.volume = 0.25f;
		bg.loop = true;
		GameController game = Add<GameController>(Obj("GameController"));
		Audio(game.gameObject);
		game.bgMusicSource = bg;
		// These names match the clips registered in GameModeAssets, so index i of musicNames is
		// mission i's track.
		game.musicNames = Enumerable.Range(0, chaseLoot.Length).Select(i => "Music/Mission" + i).ToArray();
		// Mission i's text names node i % 8, since there are 10 loot entries and 8 nodes. Mission
		// 8 ("Lantern") wraps back to the Statue of Liberty and mission 9 ("Crown") to Machu
		// Picchu. This matches the node that ChaseWorld puts in stolenObjectNodes for the same
		// mission.
		game.monologueText = chaseLoot.Select((loot, i) => "Agent, the thief took the " + loot + " from the " + chaseNodes[i % chaseNodes.Length].shown + ". Follow the plane and catch the thief!").ToArray();
		game.answerGoodAudio = new AudioClip("RightPlace", 1f);
		game.answerBadAudio = new AudioClip("WrongPlace", 1f);
		game.airplaneSound = new AudioClip("Airplane", 2f);
		game.losingFuelSound = new AudioClip("LosingFuel", 1f);
		game.stampSound = new AudioClip("Stamp", 0.5f);
		// Physics.DefaultRaycastLayers takes every layer except Ignore Raycast.
		game.mask = Physics.DefaultRaycastLayers;
		ChaseWorld(game);
		ChaseCameras(game);
		GameObject root = UIRoot(out Camera uiCam);
		ChasePhone(game, root);
		ChaseHud(game, root);
		ChaseIntro(game, root);
		ChaseFound(game, root, bg);
		ChaseGameOver(game, root);
		ChaseScreens(game, root);
		ChaseExtras(game);
	}

	/// <summary>The world holder: the map, its nodes, the plane with its trail, the hint and the zoom camera.</summary>
	static void ChaseWorld(GameController game)
	{
		GameObject world = Obj("World");
		game.worldObjectHolder = world.transform;
		// The full map is 30 by 20 and sits just below the nodes' plane. The two halves at x =
		// -7.5 and 7.5 are each 15 wide, so together they span the same -15..15 as the full map.
		game.digitalMap = Scaled(Solid("MapModel", world, 0f, -0.05f), 30f, 0.1f, 20f);
		game.digitalMap_Left = Hidden(Scaled(Obj("MapLeft", world, -7.5f, -0.05f), 15f, 0.1f, 20f));
		game.digitalMap_Right = Hidden(Scaled(Obj("MapRight", world, 7.5f, -0.05f), 15f, 0.1f, 20f));
		Add<MeshRenderer>(game.digitalMap_Left);
		Add<MeshRenderer>(game.digitalMap_Right);
		GameObject nodes = Obj("Nodes", world);
		// Nodes are built in chaseNodes order, so all[i] is chaseNodes[i].
		Node[] all = chaseNodes.Select(n => ChaseNode(nodes, n.name, n.shown, n.where, n.x, n.z, n.fact)).ToArray();
		// Uses the same i % all.Length wrap as the monologue text, for instance mission 9 maps to
		// all[1], Machu Picchu. Changing either one alone would make the text and the target
		// disagree.
		game.stolenObjectNodes = chaseLoot.Select((loot, i) => all[i % all.Length]).ToArray();

		GameObject plane = Obj("Airplane", world);
		Add<MeshRenderer>(Obj("AirplaneModel", plane));
		game.airplaneObject = plane.transform;
		// The trail is not parented to the plane. It follows the plane through its plane field and
		// draws with a LineRenderer on its own object.
		PlaneTrail trail = Add<PlaneTrail>(Obj("PlaneTrail", world));
		trail.planeTrail = Add<LineRenderer>(trail.gameObject);
		trail.plane = plane.transform;

		// The hint is one 1.6-size object that holds the spinning circle and both tap signs. The
		// controller gets the AR and digital signs separately, so it can show the one that fits
		// the current mode.
		GameObject hint = Hidden(Scaled(Solid("DestinationHint", world), 1.6f, 1.6f, 1.6f));
		GameReticleArrow reticle = Add<GameReticleArrow>(hint);
		reticle.spinningCircle = Obj("SpinningCircle", hint).transform;
		reticle.spinSpeed = 90f;
		game.tapMeHint = hint;
		game.tapMeAR = Obj("AimHereSign", hint, 0f, 1f);
		game.tapMeDigital = Obj("TapHereSign", hint, 0f, 1f);

		Camera zoom = Camera("ZoomCamera", world, 40f);
		// Twelve units above the world holder with a 90° pitch, so the zoom camera looks straight
		// down on the map.
		zoom.transform.localPosition = new Vector3(0f, 12f, 0f);
		zoom.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		game.correctAnswerZoomCamera = Hidden(zoom.gameObject);
	}

	/// <summary>
	/// Builds one game node at (x, 0, z) under parent, half as tall as it is wide. It is tagged
	/// "Node" and marked as a game node, and its NodeData carries the names, the continent and the
	/// fun fact shown on the found screen.
	/// </summary>
	static Node ChaseNode(GameObject parent, string name, string shown, NodeData.Location where, float x, float z, string fact)
	{
		GameObject go = Scaled(Solid(name, parent, x, 0f, z), 1f, 0.5f, 1f);
		go.tag = "Node";
		Node node = Add<Node>(go);
		node.isGameNode = true;
		node.mNodeData = new NodeData { mName = name, mDisplayName = shown, mLocation = where, funFact = fact };
		return node;
	}

	/// <summary>The AR camera with its laser, the printed sheets, and the on-screen map's camera.</summary>
	static void ChaseCameras(GameController game)
	{
		GameObject ar = Obj("ARCamera");
		Camera cam = Camera("Camera", ar, 60f, "MainCamera");
		// The AR camera sits 18 up and 12 back, then turns toward the world origin, so the map is
		// seen at an angle from the south.
		cam.transform.localPosition = new Vector3(0f, 18f, -12f);
		cam.transform.LookAt(Vector3.zero);
		Add<VuforiaBehaviour>(ar).PrimaryCamera = cam;
		game.laserBeam = Obj("LaserBeam", cam.gameObject);
		game.toggleLasers = new[] { "RedLaser", "GreenLaser", "BlueLaser" }.Select(n => Obj(n, game.laserBeam)).ToArray();
		// Only the first laser, RedLaser, starts active; the green and blue ones are switched off.
		foreach (GameObject laser in game.toggleLasers.Skip(1)) laser.SetActive(false);

		Camera digital = Camera("DigitalCamera", null, 60f, "MainCamera");
		// The digital camera also looks straight down, from 16 up, and stays hidden until the
		// on-screen map is used.
		digital.transform.localPosition = new Vector3(0f, 16f, 0f);
		digital.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		game.DigitalCamera = Hidden(digital.gameObject);

		game.imageTargets = Obj("ImageTargets");
		// Only the full-map sheet is kept as mainMapTracker. The West and East pieces sit at x =
		// ±7.5, the same offsets as the two digital map halves, and the demo sheet is the only one
		// flagged as a demo tracker.
		game.mainMapTracker = Sheet("MainMap", game.imageTargets, 0f, 0f, false);
		Sheet("MapPieceWest", game.imageTargets, -7.5f, 0f, false);
		Sheet("MapPieceEast", game.imageTargets, 7.5f, 0f, false);
		Sheet("DemoSheet", game.imageTargets, 0f, 0f, true);
	}

	/// <summary>The HUD: fuel gauge, phone button, camera reset, logo, aimed node's name, wrong-choice feedback, plane arrow.</summary>
	static void ChaseHud(GameController game, GameObject root)
	{
		GameObject hud = Obj("HUD", root);
		FuelGauge gauge = Add<FuelGauge>(Sprite("FuelGauge", hud, -540f, -290f).gameObject);
		gauge.fuelNeedlePivot = Obj("FuelNeedle", gauge.gameObject).transform;
		// The phone button sends PhoneOn to the phone object and gets a "Ring" clip. Because it
		// uses game.phoneObject, ChasePhone must have run first.
		game.phoneObject.phoneButton = Ring(Button("PhoneButton", hud, game.phoneObject.gameObject, "PhoneOn", 560f, 300f));
		Button("ResetCameraButton", hud, game.gameObject, "ResetCamera", -540f, 300f);
		game.worldMapLogo = Sprite("WorldMapLogo", hud, 0f, 310f).gameObject;
		game.nodeNameUI = Label("NodeName", hud, "", 0f, 250f);
		GameObject wrong = Obj("WrongChoice", hud, 0f, 150f);
		// The "Shake" clip is an empty AnimationClip registered under that name, and the
		// controller plays it by name on negativeFeedbackAnimation.
		Add<Animation>(wrong).AddClip(new AnimationClip(), "Shake");
		game.negativeFeedbackAnimation = wrong;
		// Three feedback texts are made under the shaking object, each starting hidden, for the
		// controller to pick from.
		game.negativeFeedbackArray = new[] { "NOT THERE!", "TRY AGAIN!", "KEEP LOOKING!" }
			.Select((t, i) => Hidden(Label("WrongText" + i, wrong, t).gameObject)).ToArray();
		GameAirplaneLocationArrow arrow = Add<GameAirplaneLocationArrow>(Obj("AirplaneArrow", hud));
		// The arrow tracks the plane object made in ChaseWorld. Its sprite starts hidden.
		arrow.airplane = game.airplaneObject.gameObject;
		arrow.scalerObject = Hidden(Sprite("ArrowSprite", arrow.gameObject).gameObject);
	}

	/// <summary>A button whose alert animation is called Ring.</summary>
	static GameObject Ring(GameObject button)
	{
		Add<Animation>(button).AddClip(new AnimationClip(), "Ring");
		return button;
	}

	/// <summary>
	/// Makes a full-screen UI page. A 1280 by 720 backdrop is pushed back to z = 20 and given a
	/// BoxCollider, so taps that land on the page hit the backdrop. An optional title goes at y =
	/// 280. The page starts hidden unless shown is true.
	/// </summary>
	static GameObject ChaseScreen(string name, GameObject root, string title, bool shown = false)
	{
		GameObject screen = Obj(name, root);
		GameObject backdrop = Scaled(Sprite("Backdrop", screen).gameObject, 1280f, 720f);
		backdrop.transform.localPosition = new Vector3(0f, 0f, 20f);
		Add<BoxCollider>(backdrop);
		if (title != null) Label("Title", screen, title, 0f, 280f);
		// Only the intro and pause screens pass shown = true.
		return shown ? screen : Hidden(screen);
	}

	/// <summary>The phone with its home, mail, GPS and quit menus, the mail template in its grid and the open mail.</summary>
	static void ChasePhone(GameController game, GameObject root)
	{
		GameObject go = Obj("Phone", root, 500f, -180f);
		GamePhone phone = Add<GamePhone>(go);
		Add<Animation>(go);
		game.phoneObject = phone;
		// The phone sits at (500, -180), so the offset (-500, 180) puts the cull field back at the
		// UI root's centre. There it covers the whole 1280 by 720 screen, 10 units behind the
		// phone's content, and starts hidden.
		phone.cullField = Hidden(Scaled(Obj("CullField", go, -500f, 180f, 10f), 1280f, 720f));
		Add<UISprite>(phone.cullField);
		Add<BoxCollider>(phone.cullField);
		// The body is pushed 5 units back so the phone's buttons and texts are drawn over it.
		Scaled(Sprite("PhoneBody", go).gameObject, 240f, 420f).transform.localPosition = new Vector3(0f, 0f, 5f);
		// The tab at the phone's top also sends PhoneOn to the phone itself, and it rings like the
		// HUD button.
		phone.phoneButton2 = Ring(Button("RaiseTab", go, go, "PhoneOn", 0f, 230f));
		phone.plus1Particles = Hidden(Label("NewMailAlert", go, "+1", 90f, 190f).gameObject);
		phone.youHaveMailAudio = new AudioClip("YouHaveMail", 1f);
		phone.subjectLines = new[] { "The plane was spotted!", "A tip from a pilot", "Where is it going?" };

		phone.mainMenu = Obj("HomeScreen", go);
		phone.mailMenu = Hidden(Obj("MailMenu", go));
		phone.viewMailScreen = Hidden(Obj("ViewMail", go));
		phone.gpsMenu = Hidden(Obj("GPSMenu", go));
		phone.quitMenu = Hidden(Obj("QuitMenu", go));
		// The mail button tells the phone SawMessages and also swaps the home screen for the mail
		// list.
		HideShow(Button("MailButton", phone.mainMenu, go, "SawMessages", 0f, 100f), new[] { phone.mainMenu }, new[] { phone.mailMenu });
		phone.newMailObject = Hidden(Sprite("NewMailIcon", phone.mainMenu, 90f, 120f).gameObject);
		// A null target and function give a button that only hides and shows: here home is swapped
		// for the GPS menu, and on the next line for the quit menu.
		HideShow(Button("GPSButton", phone.mainMenu, null, null, 0f, 20f), new[] { phone.mainMenu }, new[] { phone.gpsMenu });
		HideShow(Button("QuitButton", phone.mainMenu, null, null, 0f, -60f), new[] { phone.mainMenu }, new[] { phone.quitMenu });

		phone.mailHolder = Obj("MailHolder", phone.mailMenu, 0f, 150f);
		UIGrid grid = Add<UIGrid>(phone.mailHolder);
		grid.arrangement = UIGrid.Arrangement.Vertical;
		// The rows are 64 apart in a vertical grid, while a mail's collider in MailTemplate is 56
		// high, leaving 8 units between rows.
		grid.cellHeight = 64f;
		// The template is built inside mailHolder, so it is laid out by the same grid as the mails
		// made from it.
		phone.mailPrefab = MailTemplate(phone);

		phone.mailMessage = Label("MailMessage", phone.viewMailScreen, "", 0f, 80f);
		Button("ReadFunFactButton", phone.viewMailScreen, game.gameObject, "ReadFunFact", 0f, -120f);
		Label("GPSText", phone.gpsMenu, "LISTEN TO THE CLUE", 0f, 120f);
		Button("PlayHintButton", phone.gpsMenu, game.gameObject, "PlayHintAudio", 0f, 20f);
		Button("StopHintButton", phone.gpsMenu, game.gameObject, "StopHintAudio", 0f, -60f);
		Label("QuitText", phone.quitMenu, "QUIT THE MISSION?", 0f, 120f);
		Button("QuitYesButton", phone.quitMenu, game.gameObject, "BackToMainMenu", 0f, 20f);
		// "No" on the quit menu sends the same BackButton message as the phone's own back button.
		Button("QuitNoButton", phone.quitMenu, go, "BackButton", 0f, -60f);
		Scaled(Button("BackButton", go, go, "BackButton", -60f, -180f), 100f, 40f);
		Scaled(Button("HomeButton", go, go, "HomeButton", 60f, -180f), 100f, 40f);
	}

	/// <summary>One mail in the list: the template that NewClue copies; its collider is the size of the row.</summary>
	static GameObject MailTemplate(GamePhone phone)
	{
		GameObject go = Obj("Mail", phone.mailHolder);
		Add<UISprite>(go);
		// The collider's 200 by 56 is the row area that takes a tap.
		Add<BoxCollider>(go).size = new Vector3(200f, 56f, 1f);
		GameMailObject mail = Add<GameMailObject>(go);
		mail.phoneObject = phone;
		mail.myText = Label("Subject", go, "", -20f, 0f);
		mail.unopenedIcon = Sprite("Unopened", go, 85f, 0f).gameObject;
		// The opened icon shares the unopened one's place, starting hidden, so the two can be
		// swapped in place.
		mail.openedIcon = Hidden(Sprite("Opened", go, 85f, 0f).gameObject);
		return go;
	}

	/// <summary>One hidden object per mission under a group: labels when text is given, else pictures.</summary>
	static GameObject[] PerMission(GameObject parent, string name, float y, Func<string, string> text = null)
	{
		// The group's name is the item name plus "s", for instance "StolenLabels", with children
		// named "StolenLabel0" to "StolenLabel9".
		GameObject group = Obj(name + "s", parent, 0f, y);
		// There is one entry per chaseLoot item, so index i always matches mission i. With text,
		// the loot name is passed upper-cased: "Golden Llama" gives "STOLEN: THE GOLDEN LLAMA".
		// Without text, each entry is a 160 by 160 sprite. Every entry starts hidden.
		return chaseLoot.Select((loot, i) => Hidden(text != null ? Label(name + i, group, text(loot.ToUpper())).gameObject
			: Scaled(Sprite(name + i, group).gameObject, 160f, 160f))).ToArray();
	}

	/// <summary>The intro: the case file with the stolen object, then the monologue (inside it, so the flight waits for both).</summary>
	static void ChaseIntro(GameController game, GameObject root)
	{
		// The intro is one of the screens that starts visible, with the case file page showing
		// first.
		GameObject intro = ChaseScreen("IntroScreen", root, null, true);
		GameObject page = Obj("CaseFile", intro);
		Label("Title", page, "CASE FILE", 0f, 280f);
		game.stolenObjectLabels = PerMission(page, "StolenLabel", 200f, loot => "STOLEN: THE " + loot);
		game.stolenObjectPreviews = PerMission(page, "StolenPreview", 20f);
		GameObject monologue = Hidden(Obj("MonologueScreen", intro));
		// Next only swaps the case file page for the monologue. Both stay inside the intro.
		HideShow(Button("NextButton", page, null, null, 0f, -250f), new[] { page }, new[] { monologue });
		game.monologueScreen = monologue;
		game.introScreen = intro;
		game.openingMonologueText = Label("MonologueText", monologue, "", 0f, 200f);
		game.monologuePictures = PerMission(monologue, "MonologuePicture", 0f);
		GameObject start = Button("StartButton", monologue, game.gameObject, "StartTimer", 0f, -250f);
		// Start sends StartTimer to the controller and hides both the monologue and the intro
		// holding it.
		HideShow(start, new[] { monologue, intro }, new GameObject[0]);
	}

	/// <summary>The found-destination screen: the answer, the catch-o-meter's needle and transfer, the spinner.</summary>
	static void ChaseFound(GameController game, GameObject root, AudioSource bg)
	{
		GameObject go = ChaseScreen("FoundDestinationScreen", root, null);
		GameFoundDestinationScreen found = Add<GameFoundDestinationScreen>(go);
		Audio(go);
		game.foundDestinationScreen = go;
		found.bgMusic = bg;
		found.fillingSound = new AudioClip("Filling", 3f);
		found.drainingSound = new AudioClip("Draining", 3f);
		found.chasingSong = new AudioClip("ChaseTheme", 60f);
		found.spinningWheelSound = new AudioClip("SpinningWheel", 1f);
		found.capturedSound = new AudioClip("Captured", 1f);
		found.escapedSound = new AudioClip("Escaped", 1f);
		found.spinnerSpinSpeed = 1f;
		found.spinnerSlowdownSpeed = 0.5f;

		GameObject answer = Obj("Answer", go);
		game.correctAnswerQuestionLabel = Label("FunFact", answer, "", 0f, 260f);
		game.correctAnswerLabel = Label("PlaceName", answer, "", 0f, 220f);
		game.correctAnswerLocationLabel = Label("PlaceLocation", answer, "", 0f, 185f);
		GameObject meter = Obj("CatchMeter", go, -300f, 0f);
		found.needlePivot = Obj("MeterNeedle", meter).transform;
		// Both starting texts share one spot, and only "in sight" begins visible.
		found.startingTexts = new[] { Label("InSightText", meter, "THE PLANE IS STILL IN SIGHT!", 0f, 120f).gameObject,
			Hidden(Label("OutOfFuelText", meter, "OUT OF FUEL!", 0f, 120f).gameObject) };
		// The three transfer labels share the spot at y = -120 under the meter, in step order, and
		// none is hidden here.
		found.transferLabels = new[] { "TAP TRANSFER TO FILL THE CATCH-O-METER", "TRANSFERRING...", "READY TO SPIN!" }
			.Select((t, i) => Label("TransferLabel" + i, meter, t, 0f, -120f).gameObject).ToArray();
		// The answer and the meter are the objects the found screen fades out.
		found.fadeOutObjects = new[] { answer, meter };

		GameObject spinner = Obj("Spinner", go, 300f, 0f);
		found.spinnerObject = spinner;
		// The spinner is made at (300, 0), the same place as SpinnerSmall. SpinnerBig sits at the
		// centre with a doubled scale. These are empty transforms that mark start and end places,
		// not visible parts.
		found.spinnerStartingPos = Obj("SpinnerSmall", go, 300f, 0f).transform;
		found.spinnerScaleToPos = Scaled(Obj("SpinnerBig", go, 0f, 0f), 2f, 2f, 1f).transform;
		found.spinnerGreenBar = Add<UISlider>(Scaled(Sprite("CatchBar", spinner).gameObject, 200f, 20f));
		// The catch bar starts empty.
		found.spinnerGreenBar.sliderValue = 0f;
		found.greenAreaLabel = Obj("GreenArea", spinner).transform;
		Label("GreenAreaText", found.greenAreaLabel.gameObject, "CATCH ZONE");
		found.spinnerNeedle = Obj("SpinnerNeedle", spinner).transform;
		Sprite("NeedleTip", found.spinnerNeedle.gameObject, 0f, 60f);
		// Each group gets its own random pick of one title, and every group sits at y = 300 on the
		// screen.
		found.randomTitlesStarting = Titles(go, "StartTitles", "YOU FOUND IT!", "RIGHT ON TARGET!");
		found.randomTitlesSpinning = Titles(go, "SpinTitles", "SPIN TO CATCH!", "FEELING LUCKY?");
		found.randomTitlesEscaped = Titles(go, "EscapeTitles", "SO CLOSE!", "IT GOT AWAY!");
		// The group is at y = 300, so -500 inside it puts the hint at y = -200 on the screen. The
		// escaped text on the next line lands the same way.
		found.fadeInObjects = new[] { Label("SpinHint", found.randomTitlesSpinning, "STOP THE NEEDLE IN THE GREEN!", 0f, -500f).gameObject };
		found.fadeInObjects2 = new[] { Label("EscapedText", found.randomTitlesEscaped, "THE THIEF GOT AWAY!", 0f, -500f).gameObject };
		// The three buttons send their messages to the found screen object itself, where
		// GameFoundDestinationScreen sits.
		found.transferButton = Button("TransferButton", go, go, "TransferCatchMeter", -300f, -280f);
		found.stopSpinnerButton = Button("StopSpinnerButton", go, go, "StopSpinner", 0f, -280f);
		found.newClueButton = Button("NewClueButton", go, go, "GetNewClue", 300f, -280f);
		GameObject help = ChaseScreen("CatchOMeterScreen", root, "THE CATCH-O-METER");
		Label("Text", help, "FIND THE PLACE FAST: THE FUEL LEFT FILLS YOUR CATCH ZONE.", 0f, 0f);
		HideShow(Button("CloseButton", help, null, null, 0f, -250f), new[] { help }, new GameObject[0]);
		// The help button shows the catch-o-meter page over the found screen without hiding
		// anything.
		HideShow(Button("CatchOMeterHelpButton", go, null, null, 560f, 300f), new GameObject[0], new[] { help });
		game.catchOMeterScreen = help;
	}

	/// <summary>Titles of which one shows at a time, picked at random.</summary>
	static GameObject Titles(GameObject parent, string name, params string[] texts)
	{
		GameObject go = Obj(name, parent, 0f, 300f);
		// The children are named from the group name with "Titles" turned into "Title", for
		// instance "StartTitle0" and "StartTitle1".
		Add<RandomlyActivateOneOnEnable>(go).objectsToRandomize = texts.Select((t, i) => Label(name.Replace("Titles", "Title") + i, go, t).gameObject).ToArray();
		return go;
	}

	/// <summary>The game over screen: the photo (with its full-screen backdrop), recovered object, attempts, time and stars.</summary>
	static void ChaseGameOver(GameController game, GameObject root)
	{
		GameObject go = ChaseScreen("GameOverScreen", root, "CAUGHT!");
		game.gameOverScreen = go;
		game.recoveredObjectLabels = PerMission(go, "RecoveredLabel", 200f, loot => "RECOVERED: THE " + loot);
		game.recoveredObjectPreview = PerMission(go, "RecoveredPreview", 60f);
		// Both photo backdrops start at 0.01 scale, so they are next to invisible until scaled up.
		game.photoBlackBackgroundScaled = Scaled(Obj("PhotoBackdropSmall", go), 0.01f, 0.01f).transform;
		game.photoBlackBackground = Scaled(Obj("PhotoBackdrop", go, 0f, 0f, -1f), 0.01f, 0.01f);
		// The black 1280 by 720 sprite is what the photo backdrop shows once it is scaled to full
		// size.
		Scaled(Sprite("Black", game.photoBlackBackground).gameObject, 1280f, 720f).GetComponent<UISprite>().color = Color.black;
		game.gameOverScreenSmallPicPos = Obj("PhotoSmallPlace", go, -300f, 60f).transform;
		// The photo is at the same spot as PhotoSmallPlace but 2 units nearer, in front of the
		// backdrop at -1.
		GameObject photo = Obj("Photo", go, -300f, 60f, -2f);
		game.gameOverScreenPicture = photo;
		// This expects Button to have made a child called "Label", and turns it off so the photo
		// button shows no text.
		Scaled(Button("PhotoButton", photo, game.gameObject, "PhotoFullScreenToggle"), 240f, 160f).transform.Find("Label").gameObject.SetActive(false);
		game.capturedPhotoObjects = PerMission(photo, "CapturedPhoto", 0f);
		Label("AttemptsText", go, "ATTEMPTS", 200f, 0f);
		game.attemptsGameOverLabel = Label("Attempts", go, "", 350f, 0f);
		Label("TimeText", go, "TIME", 200f, -50f);
		game.timeGameOverLabel = Label("Time", go, "", 350f, -50f);
		game.starsRatingArray = new[] { "ThreeStars", "TwoStars", "OneStar" }
			.Select(n => Scaled(Sprite(n, go, 300f, -130f).gameObject, 0f, 0f, 0f)).ToArray();
		Button("ReplayButton", go, game.gameObject, "StartLevelOver", -300f, -280f);
		Button("JournalButton", go, game.gameObject, "BackToGameSelect", 0f, -280f);
		Button("MenuButton", go, game.gameObject, "BackToMainMenu", 300f, -280f);
	}

	/// <summary>The pause screen (no sheet in view) with its puzzle and demo pages, the help page and the click blocker.</summary>
	static void ChaseScreens(GameController game, GameObject root)
	{
		GameObject pause = ChaseScreen("PauseScreen", root, "POINT YOUR PHONE AT THE MAP", true);
		PauseContentManager content = Add<PauseContentManager>(pause);
		// Index 0 is the puzzle and index 1 the demo, for images and texts alike; only the puzzle
		// pair starts visible.
		content.imageObjects = new[] { Sprite("PuzzleImage", pause).gameObject, Hidden(Sprite("DemoImage", pause).gameObject) };
		content.textObjects = new[] { Label("PuzzleText", pause, "PUT THE MAP PUZZLE TOGETHER", 0f, -150f).gameObject,
			Hidden(Label("DemoText", pause, "OR USE THE DEMO SHEET", 0f, -150f).gameObject) };
		// Both buttons send to the pause screen, where PauseContentManager sits.
		Button("PuzzleButton", pause, pause, "SetPuzzle", -150f, -250f);
		Button("DemoButton", pause, pause, "SetDemo", 150f, -250f);
		game.pauseScreen = pause;

		GameObject help = ChaseScreen("HelpScreen", root, "HOW TO PLAY");
		Label("Text", help, "WATCH THE PLANE, READ THE CLUES AND FIND WHERE IT LANDS.", 0f, 0f);
		HideShow(Button("CloseHelpButton", help, null, null, 0f, -250f), new[] { help }, new GameObject[0]);
		// The controller and the phone get the same page.
		game.helpScreen = game.phoneObject.helpPage = help;
		// The hidden blocker covers the full 1280 by 720 screen at z = -10, in front of the other
		// UI, and its collider takes taps when it is shown.
		game.clickBlocker = Hidden(Scaled(Obj("ClickBlocker", root, 0f, 0f, -10f), 1280f, 720f));
		Add<BoxCollider>(game.clickBlocker);
	}
}
