// Scene ExploreMode: the explore mode over the printed world map. MainController with the AR
// camera and its printed sheets, the world holder that takes the map prefab of the chosen set, the
// digital map and its camera, the explore interface, the pause screen, the help page and the viewer.
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// The index of a set here is the set number that ExploreMap gets, and also the index used for
	/// the mode's buttons and category texts.
	/// </summary>
	static readonly string[] exploreSets = { "Ancient", "Modern", "Natural", "All" };

	/// <summary>The sample nodes: the first three sets take the nodes of their symbol, All takes every one.</summary>
	static readonly (string name, NodeData.Symbol symbol, string display, string fact, string video, bool isVideo, float x, float z)[] exploreNodes =
	{
		("Pyramids", NodeData.Symbol.Ancient, "Great Pyramid of Giza", "It was the tallest building on Earth for almost 4,000 years.", "", false, 2.5f, 0.5f),
		("Colosseum", NodeData.Symbol.Ancient, "Colosseum", "", "", false, 1f, 2f),
		("EiffelTower", NodeData.Symbol.Modern, "Eiffel Tower", "The tower grows about 15 cm taller in the summer heat.", "EiffelTower", false, -0.5f, 2.5f),
		("GoldenGate", NodeData.Symbol.Modern, "Golden Gate Bridge", "Its cables hold enough wire to circle the Earth three times.", "", false, -6f, 1.5f),
		("GrandCanyon", NodeData.Symbol.Natural, "Grand Canyon", "The river carved it over five million years.", "GrandCanyon", true, -4f, 0.5f),
		("Everest", NodeData.Symbol.Natural, "Mount Everest", "Its top is made of rock that was once the sea floor.", "", false, 5f, 1.5f),
		("BlueWhale", NodeData.Symbol.Animal, "Blue Whale", "Its heart is the size of a small car.", "", false, -2f, -2.5f),
	};

	/// <summary>
	/// Registers the clips, model prefabs and map prefabs ExploreMode uses. Each node gets a clip
	/// named with "-o", and a "-ff" fun-fact clip only when it has a fact, which leaves out the
	/// Colosseum.
	/// </summary>
	static void ExploreAssets()
	{
		for (int i = 0; i < exploreNodes.Length; i++)
		{
			// n and offset are declared inside the loop body, so each Prefab callback captures its
			// own copy.
			var n = exploreNodes[i];
			Clip(n.name.ToLower() + "-o", 1.5f);
			if (n.fact != "") Clip(n.name.ToLower() + "-ff", 4f);
			// The offset grows by 5 per node: Pyramids get 0, the Colosseum 5, and the Blue Whale
			// 30.
			float offset = i * 5f;
			// The model size is 150 UI units turned into world units by UIUnits.
			Prefab("Models/" + n.name, () => ViewerModel(n.name, UIUnits(150f), offset));
		}
		for (int i = 0; i < exploreSets.Length; i++)
		{
			// The for loop's i is one variable shared by every pass. Without this copy, every
			// callback would see i after the loop ends (4) and call ExploreMap(4), past the end of
			// exploreSets.
			int set = i;
			Prefab("Maps/" + exploreSets[i] + "Map", () => ExploreMap(set));
		}
		Texture("DigitalMap_Left");
		Texture("DigitalMap_Right");
	}

	/// <summary>
	/// A blank model for the viewer: a body that drags take hold of, and a "Disk" stand that camera
	/// mode hides. Its world size is kept when it goes under the viewer's UI.
	/// </summary>
	static GameObject ViewerModel(string name, float size, float offsetY)
	{
		// A cube of the given size with no parent, tagged "Node" like the map nodes.
		GameObject model = Scaled(Solid(name, null), size, size, size);
		model.tag = "Node";
		Add<ExtraMetaData>(model).myPositionModifierY = offsetY;
		// The stand sits half a unit below the body's centre, in the body's own scaled space.
		Add<MeshRenderer>(Obj("Disk", model, 0f, -0.5f));
		return model;
	}

	/// <summary>A map set: its board, its nodes (each with a "TapMe" child) and each node's "_TopImage" with a highlight.</summary>
	static GameObject ExploreMap(int set)
	{
		GameObject map = Obj(exploreSets[set] + "Map");
		// The board is 16 by 9, the same width as the two digital map halves of 8 at x = ±4.
		Scaled(Solid("MapBoard", map, 0f, -0.05f), 16f, 0.1f, 9f);
		GameObject nodes = Obj("Nodes", map), tops = Obj("TopImages", map);
		foreach (var n in exploreNodes)
		{
			// Sets 0..2 keep a node only when its symbol's integer value equals the set number,
			// and set 3 ("All") keeps every node.
			if (set < 3 && (int)n.symbol != set) continue;
			// Nodes float 0.3 above the board at their listed (x, z), at 0.6 scale.
			GameObject node = Scaled(Solid(n.name, nodes, n.x, 0.3f, n.z), 0.6f, 0.6f, 0.6f);
			node.tag = "Node";
			Add<Node>(node).mNodeData = new NodeData
			{
				mSymbol = n.symbol, mName = n.name, mDisplayName = n.display, funFact = n.fact, questionText = "",
				mModelViewerPrefabName = "Models/" + n.name, sourcesText = n.fact == "" ? "" : "Sources: World Atlas",
				mVideoPath = n.video, isVideo = n.isVideo,
			};
			Obj("TapMe", node, 0f, 1f);
			// The top images go under a separate "TopImages" object, 1.5 above the node's place.
			// Only their Highlight child starts hidden.
			Hidden(Marker("Highlight", Obj(n.name + "_TopImage", tops, n.x, 1.5f, n.z)));
		}
		return map;
	}

	/// <summary>
	/// Builds the ExploreMode scene. ExploreWorld runs before the UI builders and fills the
	/// controller fields they depend on. Audio(control) must come before ExploreViewer, which reads
	/// the controller's AudioSource for the voice-over button.
	/// </summary>
	static void ExploreMode()
	{
		GameObject music = Obj("BGMusic");
		Audio(music).volume = 0.25f;
		Add<RandomMusic>(music).musicNames = new[] { "Music/MenuTheme", "Music/WorldTour" };

		GameObject control = Obj("MainController");
		MainController main = Add<MainController>(control);
		NodeController nodes = Add<NodeController>(control);
		nodes.maxRange = 3f;
		nodes.minMaxRange = 1f;
		nodes.maxScale = 1.5f;
		Audio(control);
		main.nameAudioSource = Audio(Obj("NameAudio", control));
		// These are the same names ExploreAssets registers at "Maps/" + set + "Map", so each set
		// index loads its own map prefab.
		main.mapObjectPrefabs = System.Array.ConvertAll(exploreSets, s => "Maps/" + s + "Map");
		// A layer mask of 1 takes only layer 0, the Default layer.
		main.mask = 1;
		// Both hint prefabs have a null name and are only kept as the controller's templates.
		main.tapMePrefab = Prefab(null, () => Marker("TapHint"));
		main.tapMePrefabLaser = Prefab(null, () => Marker("AimHint"));

		ExploreWorld(main);
		GameObject root = UIRoot(out Camera uiCamera);
		ExploreInterface(main, root);
		ExploreViewer(main, root);
		ExploreStore(main, root);
		ExplorePictures(main, root);
		ExploreExtras(main, root);
	}

	/// <summary>An object that is drawn but that rays pass through.</summary>
	static GameObject Marker(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject marker = Obj(name, parent, x, y, z);
		Add<MeshRenderer>(marker);
		return marker;
	}

	/// <summary>The AR camera over the map with its laser, the printed sheets, the world holder and the digital map.</summary>
	static void ExploreWorld(MainController main)
	{
		Camera ar = Camera("ARCamera", null, 60f, "MainCamera");
		ar.transform.localPosition = new Vector3(0f, 10f, -5f);
		ar.transform.LookAt(Vector3.zero);
		Add<VuforiaBehaviour>(ar.gameObject).PrimaryCamera = ar;
		// The laser holder hangs 0.3 below the AR camera.
		main.laserBeam = Obj("LaserBeam", ar.gameObject, 0f, -0.3f);
		main.toggleLasers = System.Array.ConvertAll(new[] { "RedLaser", "GreenLaser", "BlueLaser" }, n => Marker(n, main.laserBeam));
		// Only the red laser is left visible.
		Hidden(main.toggleLasers[1]);
		Hidden(main.toggleLasers[2]);

		main.imageTargets = Obj("ImageTargets");
		// The left and right sheets sit at x = ±4, matching the digital map halves, and the demo
		// sheet sits apart at z = -7.
		main.mainMapTracker = Sheet("Map_Full", main.imageTargets, 0f, 0f, false);
		Sheet("Map_Left", main.imageTargets, -4f, 0f, false);
		Sheet("Map_Right", main.imageTargets, 4f, 0f, false);
		Sheet("DemoSheet", main.imageTargets, 0f, -7f, true);

		GameObject holder = Obj("WorldObjectHolder");
		main.worldObjectHolder = holder.transform;
		// The same holder serves both as the world holder and as the Nodes object.
		main.Nodes = holder;
		main.logoAirplane = Marker("LogoAirplane", holder, -6f, 2f, -3f);
		Add<LaggingLookAtTarget>(main.logoAirplane);
		GameObject path = Obj("FlightPath", holder, -6f, 0.1f, -3f);
		DottedLine line = Add<DottedLine>(Obj("DottedLine", path));
		Marker("Dots", line.gameObject);
		// The destination is placed relative to the flight path, 4 across and 2 forward from the
		// path's start.
		Obj("Destination", path, 4f, 0f, 2f);
		main.dottedLines.Add(line);
		main.topARElements = Obj("TopARElements", holder);
		Marker("Compass", main.topARElements, 6f, 0.5f, -3f);

		// The cull field hangs on the AR camera and starts hidden.
		main.ARCullField = Hidden(Marker("ARCullField", ar.gameObject));
		GameObject digitalMode = Obj("DigitalMode");
		Camera digital = Camera("DigitalCamera", digitalMode, 60f, "MainCamera");
		digital.transform.localPosition = new Vector3(0f, 12f, 0f);
		digital.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		main.DigitalCamera = Hidden(digital.gameObject);
		main.digitalMap = Hidden(Obj("DigitalMap", digitalMode));
		// Each half is 8 wide and 9 deep at x = ±4, together covering -8..8 like the 16 by 9 map
		// board.
		main.digitalMap_Left = Scaled(Marker("DigitalMap_Left", main.digitalMap, -4f), 8f, 0.1f, 9f);
		main.digitalMap_Right = Scaled(Marker("DigitalMap_Right", main.digitalMap, 4f), 8f, 0.1f, 9f);
	}

	/// <summary>A printed sheet that the AR camera tracks, reporting to whichever controller the scene has.</summary>
	static GameObject Sheet(string name, GameObject parent, float x, float z, bool demo)
	{
		GameObject sheet = Obj(name, parent, x, 0f, z);
		// The trackable is given the same name as the sheet object.
		Add<TrackableBehaviour>(sheet).TrackableName = name;
		Add<MapPieceTrackableEventHandler>(sheet).isDemoTracker = demo;
		return sheet;
	}

	/// <summary>A button that sends function to target and also shows and hides objects.</summary>
	static GameObject ShowHide(string name, GameObject parent, GameObject target, string function, GameObject[] hide, GameObject[] show, float x, float y)
	{
		// Only reorders the arguments into the Button then HideShow calls.
		return HideShow(Button(name, parent, target, function, x, y), hide, show);
	}

	/// <summary>The explore interface, the pause screen, the unlock prompt, the help page and the mode menu.</summary>
	static void ExploreInterface(MainController main, GameObject root)
	{
		GameObject mc = main.gameObject;
		// An empty array for buttons that hide or show nothing on one side.
		GameObject[] nothing = new GameObject[0];
		GameObject ui = Obj("ExploreModeUI", root);
		main.ExploreModeUI = ui;
		ExploreModeUI slide = Add<ExploreModeUI>(ui);
		slide.Brackets = Scaled(Sprite("Brackets", ui).gameObject, 900f, 500f);
		slide.FadeChart = Marker("FadeChart", ui);
		// The hint bar starts 600 below the centre, with the name and the selection bar above it.
		slide.HintBar = Obj("HintBar", ui, 0f, -600f);
		main.nodeNameUI = Label("NodeName", slide.HintBar, "", 0f, 100f);
		main.selectionProgress = Add<UISlider>(Scaled(Obj("SelectionBar", slide.HintBar, 0f, 60f), 400f, 20f));
		main.selectionProgress.sliderValue = 0f;
		GameObject crosshair = Sprite("Crosshair", ui).gameObject;

		slide.LeftButtons = Obj("LeftButtons", ui);
		GameObject arControls = Obj("ARControls", slide.LeftButtons);
		Button("DigitalButton", arControls, mc, "SetDigital", 100f, 100f);
		GameObject laserOff = Button("LaserOffButton", arControls, mc, "LaserOff", 100f, 30f);
		GameObject laserOn = Hidden(Button("LaserOnButton", arControls, mc, "LaserOn", 100f, 30f));
		// The crosshair is in both the laser-on and the AR lists, so both groups toggle it.
		main.arLaserOnElements = new[] { crosshair, main.selectionProgress.gameObject, laserOff };
		main.arLaserOffElements = new[] { laserOn };
		main.arUIElements = new[] { arControls, crosshair };

		GameObject digital = Hidden(Obj("DigitalControls", ui, 540f, -250f));
		Button("ARButton", digital, mc, "SetAR", 0f, 0f);
		Button("ResetCameraButton", digital, mc, "ResetCamera", 0f, 70f);
		main.DigitalUIElements = new[] { digital };

		GameObject setButtons = Obj("SetButtons", ui, 460f, 0f);
		List<UISprite> icons = new List<UISprite>();
		main.textCategories = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// The buttons are named and send "Set" plus the set name, for instance SetAncient.
			// They are spaced 70 apart from y = 210, so All sits at y = 0.
			GameObject button = Button(exploreSets[i] + "Button", setButtons, mc, "Set" + exploreSets[i], 66.2f, 210f - i * 70f);
			icons.Add(Sprite(exploreSets[i] + "Icon", button));
			// Two sprites are added per set, so iconsArray holds set i's icon at 2i and its tab at
			// 2i + 1.
			icons.Add(Sprite(exploreSets[i] + "Tab", button));
			// Category text i reads, for instance, "ANCIENT WONDERS" and goes in the hint bar at y
			// = 140.
			main.textCategories[i] = Label(exploreSets[i] + "Text", slide.HintBar, exploreSets[i].ToUpper() + " WONDERS", 0f, 140f).gameObject;
		}
		main.iconsArray = icons.ToArray();

		GameObject pause = Obj("PauseScreen", root);
		main.PauseScreen = pause;
		Label("PointHint", pause, "Point your camera at the world map", 0f, 150f);
		main.AlignImageChart = new List<GameObject> { Sprite("AlignChart", pause).gameObject };
		// The chart image shows first, and the box art one starts hidden.
		main.AlignImageBoxArt = new List<GameObject> { Hidden(Sprite("AlignBoxArt", pause).gameObject) };
		Button("ChartButton", pause, mc, "SetAlignImagesCharts", -400f, -250f);
		Button("BoxArtButton", pause, mc, "SetAlignImagesBoxArts", -150f, -250f);
		Button("DontShowTipButton", pause, mc, "DontShowTipAgain", 400f, -250f);

		GameObject prompt = Hidden(Obj("UnlockedPrompt", root));
		main.unlockedDigitalModePrompt = prompt;
		Label("Message", prompt, "Full mode unlocked! Try the digital map.", 0f, 40f);
		// OK only hides the prompt.
		ShowHide("OKButton", prompt, null, null, new[] { prompt }, nothing, 0f, -60f);

		GameObject help = Hidden(Obj("HelpPage", root));
		ExploreHelp helpPages = Add<ExploreHelp>(help);
		helpPages.arHelp = Label("ARHelp", help, "Point the laser at a wonder, or tap it.", 0f, 100f).gameObject;
		helpPages.digitalHelp = Label("DigitalHelp", help, "Drag to move the map, pinch to zoom, tap a wonder.", 0f, 100f).gameObject;
		Checkbox("HowItWorksCheckbox", help, mc, "HowItWorksCheckbox").transform.localPosition = new Vector3(0f, -200f, 0f);
		ShowHide("CloseHelpButton", help, null, null, new[] { help }, nothing, 500f, 280f);
		// The help page is listed as the object that overrides the laser.
		main.laserOverrideObjects = new[] { help };

		GameObject modeMenu = Hidden(Obj("ModeMenu", root));
		ShowHide("ExploreButton", modeMenu, mc, "EnterExploreMode", new[] { modeMenu }, nothing, 0f, 0f);
		GameObject top = Obj("TopButtons", ui, -540f, 300f);
		Button("HomeButton", top, mc, "BackToMainMenu");
		ShowHide("HelpButton", top, null, null, nothing, new[] { help }, 0f, -70f);
		// The menu button sends ReturnMainMenu and shows the mode menu without hiding the
		// interface.
		ShowHide("MenuButton", top, mc, "ReturnMainMenu", nothing, new[] { modeMenu }, 0f, -140f);
	}

	/// <summary>The viewer: background, model pivot, titles and texts, and its buttons in three sets.</summary>
	static void ExploreViewer(MainController main, GameObject root)
	{
		GameObject mc = main.gameObject;
		GameObject viewer = Hidden(Obj("TheViewer", root));
		main.TheViewer = viewer;
		// Marker adds a MeshRenderer, so GetComponent finds that renderer.
		main.viewerSphereBG = Marker("ViewerSphereBG", viewer).GetComponent<Renderer>();

		GameObject pivot = Obj("ViewedObjectModelPivot", viewer);
		main.ViewedObjectModelPivot = pivot.transform;
		LeftHalf(pivot);
		Add<PlanetRotate>(pivot).rotateAmount = new Vector3(0f, 20f, 0f);
		// The rotator is added switched off.
		pivot.GetComponent<PlanetRotate>().enabled = false;
		Add<ViewerObjectTiltYPosition>(pivot);
		main.modelFingerAnimation = Hidden(Sprite("FingerAnimation", viewer, 0f, -100f).gameObject);
		LeftHalf(main.modelFingerAnimation);
		main.dragPinchNotification = Hidden(Label("DragPinchHint", viewer, "Drag to turn, pinch to zoom", -320f, -300f).gameObject);
		main.VideoObjectTemplate = Prefab(null, () => VideoObject("VideoObject"));

		// Both arrays follow the order from Symbols: Ancient, Modern, Natural, Other.
		main.ViewedObjectIcons = Symbols(viewer, "Symbol", 120f, 290f);
		main.viewerTitleBGSets = Symbols(viewer, "Title", 320f, 290f);
		main.ViewedObjectName = Label("ObjectName", viewer, "", 320f, 290f);
		GameObject wing = Obj("RightWing", viewer, 320f, 0f);
		main.ViewerRightWingBackground = wing;
		GameObject wingBackground = Scaled(Sprite("WingBackground", wing).gameObject, 480f, 500f);
		GameObject panel = Obj("TextPanel", wing);
		main.ViewerTextPanel = Add<UIDraggablePanel>(panel);
		main.ViewedObjectFunFact = Label("FunFact", panel, "", 0f, 150f);
		// The fun fact's line width follows the 480-wide wing background, with an offsetBy of 40.
		ViewerTextLineWidth width = Add<ViewerTextLineWidth>(main.ViewedObjectFunFact.gameObject);
		width.targetWidth = wingBackground.transform;
		width.offsetBy = 40;
		main.ViewedObjectSourcesText = Label("Sources", panel, "", 0f, -150f);

		GameObject back = Button("BackButton", viewer, mc, "CloseViewer", -540f, 300f);
		Add<ViewerBackButton>(back);
		main.ViewerFullScreenButton = Button("ZoomButton", viewer, mc, "ToggleFullScreen", -540f, -300f);
		Add<ViewerZoomButton>(main.ViewerFullScreenButton);
		GameObject audioButton = Button("AudioButton", viewer, mc, "ReadFunFact", 540f, -300f);
		// This reads the AudioSource that ExploreMode added to the controller before calling
		// ExploreViewer. NameAudio's source is on a child object, so it is not the one found.
		Add<ViewerAudioButton>(audioButton).VoiceOverAudio = mc.GetComponent<AudioSource>();
		GameObject tips = Obj("InteractionTips", viewer, 0f, -250f);
		Add<InteractionTips>(tips);
		Label("TipLabel", tips, "Drag to turn the model, pinch to zoom");

		GameObject window = Obj("WindowButtons", viewer);
		GameObject full = Hidden(Obj("FullScreenButtons", viewer));
		GameObject camera = Hidden(Obj("CameraButtons", viewer));
		// Index 0 is the window set, the only one shown at the start; 1 is full screen and 2 is
		// camera mode.
		main.viewerButtonSets = new[] { window, full, camera };
		Button("NameAudioButton", window, mc, "PlayNameAudio", -300f, 300f);
		GameObject toggle = Button("ModelToggle", window, mc, "ToggleViewerPrefab", -60f, 300f);
		ViewerModelToggleButton modelToggle = Add<ViewerModelToggleButton>(toggle);
		modelToggle.content = Obj("Content", toggle);
		// worldPositionStays is false, so the label keeps its local place inside Content.
		toggle.transform.Find("Label").SetParent(modelToggle.content.transform, false);
		modelToggle.foregroundSlider = Sprite("Slider", modelToggle.content).transform;
		// The camera button swaps the full-screen set for the camera set while sending
		// EnterCameraMode.
		ShowHide("CameraButton", full, mc, "EnterCameraMode", new[] { full }, new[] { camera }, 540f, 300f);
		Button("ExitCameraButton", camera, mc, "ExitCameraMode", 540f, 300f);
	}

	/// <summary>Placed by the screen's width at the middle of its left half.</summary>
	static void LeftHalf(GameObject go)
	{
		PositionByScreen place = Add<PositionByScreen>(go);
		place.setX = true;
		// -0.25 of the screen's width from the centre is the middle of the left half. At a width
		// of 1280 that is x = -320, the same x as the drag hint.
		place.positionByX = -0.25f;
	}

	/// <summary>One hidden sprite a symbol, in the order Ancient, Modern, Natural, other.</summary>
	static GameObject[] Symbols(GameObject viewer, string kind, float x, float y)
	{
		// Unlike exploreSets, the fourth entry is "Other".
		string[] symbols = { "Ancient", "Modern", "Natural", "Other" };
		GameObject[] made = new GameObject[symbols.Length];
		for (int i = 0; i < symbols.Length; i++) made[i] = Hidden(Sprite(symbols[i] + kind, viewer, x, y).gameObject);
		return made;
	}

	/// <summary>
	/// Turns a size in UI units into world units as size * 2 / UIHeight. For instance, 150 gives
	/// 300 / UIHeight.
	/// </summary>
	static float UIUnits(float size) { return size * 2f / UIHeight; }

	/// <summary>The viewer's video screen: tapped, it plays the node's video.</summary>
	static GameObject VideoObject(string name)
	{
		// The screen is 614 by 345 UI units and 1 deep, in world units.
		GameObject video = Scaled(Solid(name, null), UIUnits(614f), UIUnits(345f), UIUnits(1f));
		Add<VideoHandler>(video);
		ResizeByScreen size = Add<ResizeByScreen>(video);
		size.scaleWidth = true;
		// Its width is set to 0.48 of the screen's width.
		size.percentWidth = 0.48f;
		return video;
	}
}
