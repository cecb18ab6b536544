// Scene LevelSelectGame, the virtual-reality cave: a camera rig turned by the gyro or a d-pad inside
// a see-through sphere, three sets of wonders with their labels, the cave's own menu and UI, and the
// viewer that opens a wonder's model or video.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// One sample wonder's data, copied into NodeData by CaveNode. The at field is the wonder's
	/// local position inside its set.
	/// </summary>
	class Wonder
	{
		/// <summary>
		/// An empty video string means the wonder opens as a model; CaveNode derives isVideo from
		/// that string.
		/// </summary>
		public string name, display, funFact, video;
		public NodeData.Symbol symbol;
		public Vector3 at;
	}

	/// <summary>A few sample wonders: one straight ahead in each set, one to the right; one has no fun fact, one opens as a video.</summary>
	static readonly Wonder[] Wonders =
	{
		new Wonder { name = "GreatPyramid", display = "GREAT PYRAMID OF GIZA", symbol = NodeData.Symbol.Ancient, at = new Vector3(0f, 0f, 10f), video = "",
			funFact = "It was the tallest building in the world for almost 4,000 years." },
		new Wonder { name = "Colosseum", display = "COLOSSEUM", symbol = NodeData.Symbol.Ancient, at = new Vector3(10f, 0f, 0f), video = "colosseum",
			funFact = "It could hold about 50,000 people." },
		new Wonder { name = "EiffelTower", display = "EIFFEL TOWER", symbol = NodeData.Symbol.Modern, at = new Vector3(0f, 0f, 10f), video = "", funFact = "" },
		new Wonder { name = "GrandCanyon", display = "GRAND CANYON", symbol = NodeData.Symbol.Natural, at = new Vector3(0f, 0f, 10f), video = "",
			funFact = "The river took millions of years to carve it." },
	};

	/// <summary>Each wonder's name and fun-fact clips and its model prefab, with ExtraMetaData and a base disk.</summary>
	static void CaveAssets()
	{
		// For each wonder this registers resources named after its lower-cased name: GreatPyramid
		// gives "greatpyramid-o" (1.5 s) and "greatpyramid-ff" (8 s). The prefab path "Models/" +
		// name matches the mModelViewerPrefabName that CaveNode sets.
		foreach (Wonder w in Wonders)
		{
			Clip(w.name.ToLower() + "-o", 1.5f);
			Clip(w.name.ToLower() + "-ff", 8f);
			Prefab("Models/" + w.name, () => ViewerModel(w.name, 0.5f, -20f));
		}
	}

	/// <summary>
	/// The order of the steps matters. UIRoot must come first to supply uiCam. CaveWorld must run
	/// before Viewer, because ViewerButtons reads cave.CaveCamera, which CaveWorld sets.
	/// </summary>
	static void VirtualReality()
	{
		GameObject root = UIRoot(out Camera uiCam);
		// GyroCameraController reads the d-pad finger in a UI root 200 units above the cave.
		root.transform.localPosition = new Vector3(0f, 200f, 0f);
		CaveMode cave = Add<CaveMode>(Obj("CaveMode"));
		cave.UICam = uiCam;
		CaveMainController main = Add<CaveMainController>(Obj("CaveMainController"));
		// The main controller gets an audio source with no clip; Build.Audio turns off
		// play-on-awake.
		Audio(main.gameObject);
		GyroCameraController look = CaveWorld(cave);
		CaveMenu(cave, main, root);
		CaveUI(cave, main, look, root);
		Viewer(cave, main, look, root);
		// The full-screen block is 1280 by 720 at z -1, one unit nearer the UI camera than widgets
		// at z 0, and stays hidden until scripts show it. The collider added next lets it take
		// touches.
		cave.ViewerControlBlock = Hidden(Scaled(Obj("ViewerControlBlock", root, 0f, 0f, -1f), 1280f, 720f));
		Add<BoxCollider>(cave.ViewerControlBlock);
		cave.fadeSprite = Scaled(Sprite("Fade", root).gameObject, 1280f, 720f).GetComponent<UISprite>();
		// The fade sprite covers the screen but starts fully transparent.
		cave.fadeSprite.color = Color.clear;
	}

	/// <summary>The camera rig (named ARCamera for the labels), the lights, the sphere and the three sets of wonders.</summary>
	static GyroCameraController CaveWorld(CaveMode cave)
	{
		GameObject world = Obj("World");
		GameObject rig = Obj("CaveRig", world);
		GameObject pivot = Obj("CameraPivot", rig);
		// The rig's camera has a 90-degree view and starts disabled; enabling it is left to the
		// scene's scripts.
		Camera cam = Camera("ARCamera", pivot, 90f);
		cam.enabled = false;
		GyroController gyro = Add<GyroController>(cam.gameObject);
		gyro.CameraPivot = pivot;
		cave.CaveCamera = cam.gameObject;
		// The rig holds the look controller, which turns the pivot through the gyro controller on
		// the camera.
		GyroCameraController look = Add<GyroCameraController>(rig);
		look.cInner = pivot;
		look.controller = gyro;

		cave.MainLights = new[] { Light("MainLight", world) };
		// The cave lights start hidden, while the main light starts on.
		cave.mLights = Hidden(Obj("CaveLights", world));
		Light("CaveLight", cave.mLights);
		// The sphere is 40 times unit scale and surrounds the rig at the world origin.
		cave.theSphere = Add<MeshRenderer>(Scaled(Obj("Sphere", world), 40f, 40f, 40f));
		List<GameObject> labels = new List<GameObject>();
		// Only the ancient set starts active. labelHolder collects labels in set order: both
		// ancient ones, then modern, then natural.
		cave.ancientWonders = WonderSet(world, "AncientWonders", NodeData.Symbol.Ancient, cam.transform, labels);
		cave.modernWonders = Hidden(WonderSet(world, "ModernWonders", NodeData.Symbol.Modern, cam.transform, labels));
		cave.naturalWonders = Hidden(WonderSet(world, "NaturalWonders", NodeData.Symbol.Natural, cam.transform, labels));
		cave.labelHolder = labels.ToArray();
		return look;
	}

	static GameObject WonderSet(GameObject world, string name, NodeData.Symbol symbol, Transform cam, List<GameObject> labels)
	{
		// With the sample data, the ancient set gets two wonders and the other sets one each.
		GameObject set = Obj(name, world);
		foreach (Wonder w in Wonders)
			if (w.symbol == symbol) labels.Add(CaveNode(set, w, cam));
		return set;
	}

	/// <summary>
	/// A cave node (its data names it, since CaveNode's own Start stands in for Node's) with its picture
	/// facing the camera and its label: a dotted line up to a tag that faces the camera.
	/// </summary>
	static GameObject CaveNode(GameObject set, Wonder w, Transform cam)
	{
		// Solid supplies a renderer and a box collider, so the node can be hit by rays; it is
		// scaled to 2 units.
		GameObject go = Scaled(Solid(w.name, set, w.at.x, w.at.y, w.at.z), 2f, 2f, 2f);
		// The component is CaveNode, but the NodeData fields below are set through the Node type.
		Node node = Add<CaveNode>(go);
		node.isCaveNode = true;
		node.mNodeData = new NodeData
		{
			mName = w.name, mSymbol = w.symbol, mDisplayName = w.display, funFact = w.funFact, sourcesText = "Sources: encyclopedia",
			mModelViewerPrefabName = "Models/" + w.name, mVideoPath = w.video, isVideo = w.video != "",
		};
		// The Image child is turned towards the camera by LookAt.
		Add<LookAt>(Add<MeshRenderer>(Obj("Image", go)).gameObject).target = cam;
		// The label sits one unit above the node, and its tag one unit above that. The label, not
		// the node, is what goes into labelHolder.
		GameObject label = Obj("Label", go, 0f, 1f);
		GameObject line = Obj("Line", label);
		Add<DottedLine>(line);
		Add<MeshRenderer>(Obj("Dots", line));
		GameObject tag = Obj("Tag", label, 0f, 1f);
		Add<LaggingLookAtTarget>(tag);
		GameObject text = Obj("Text", tag);
		Add<UILabel>(text).text = w.display;
		Add<LabelFacesUp>(text);
		return label;
	}

	/// <summary>The cave's menu before entering: enter, back to the game's menu, the sphere slider, the how-it-works choice and a globe turned by the gyro.</summary>
	static void CaveMenu(CaveMode cave, CaveMainController main, GameObject root)
	{
		GameObject menu = Obj("MainMenu", root);
		// The cave and the main controller share the same menu object.
		cave.MainMenuUI = main.MainMenuUI = menu;
		Label("Title", menu, "VIRTUAL REALITY", 0f, 250f);
		Button("EnterCaveButton", menu, cave.gameObject, "EnterCaveMode", 0f, 60f);
		Button("MainMenuButton", menu, main.gameObject, "BackToMainMenu", -520f, 310f);
		// The sphere slider starts at 1 and reports TransSliderChange to the cave.
		Slider("SphereSlider", menu, 1f, cave.gameObject, "TransSliderChange").transform.localPosition = new Vector3(0f, -120f, 0f);
		Label("HowItWorks", menu, "Turn your phone to look around, tap a wonder to open it.", 0f, -200f);
		Checkbox("HowItWorksCheckbox", menu, main.gameObject, "HowItWorksCheckbox").transform.localPosition = new Vector3(-300f, -260f, 0f);
		// The globe is a renderer driven by GyroController1, placed to the right of the enter
		// button.
		Add<GyroController1>(Add<MeshRenderer>(Scaled(Obj("Globe", menu, 400f, 60f), 150f, 150f, 150f)).gameObject);
	}

	static void CaveUI(CaveMode cave, CaveMainController main, GyroCameraController look, GameObject root)
	{
		// The in-cave UI starts hidden, so the menu is what shows first.
		GameObject ui = Hidden(Obj("CaveUI", root));
		cave.CaveModeUI = ui;
		GameObject exit = Button("ExitButton", ui, cave.gameObject, "ExitCaveMode", -520f, 310f);
		// The exit button carries two UIButtonMessage components: ExitCaveMode goes to the cave
		// and ReturnMainMenu to the main controller.
		UIButtonMessage toMenu = Add<UIButtonMessage>(exit);
		toMenu.target = main.gameObject;
		toMenu.functionName = "ReturnMainMenu";
		// The icon order (ancient, modern, natural) follows the order the sets were built in
		// CaveWorld.
		cave.iconsArray = new[]
		{
			Button("AncientIcon", ui, cave.gameObject, "SetAncient", -150f, 300f).GetComponent<UISprite>(),
			Button("ModernIcon", ui, cave.gameObject, "SetModern", 0f, 300f).GetComponent<UISprite>(),
			Button("NaturalIcon", ui, cave.gameObject, "SetNatural", 150f, 300f).GetComponent<UISprite>(),
		};
		GameObject names = Obj("IconNames", ui, 0f, 250f);
		Label("AncientName", names, "ANCIENT", -150f);
		Label("ModernName", names, "MODERN");
		Label("NaturalName", names, "NATURAL", 150f);
		// This checkbox has no receiver and starts checked; CaveModeLabelToggle, added next, gets
		// the icon-name labels to act on.
		UICheckbox namesBox = Checkbox("IconNamesCheckbox", ui, null, "OnActivate", true);
		namesBox.transform.localPosition = new Vector3(250f, 300f, 0f);
		Add<CaveModeLabelToggle>(namesBox.gameObject).mLabels = names;
		LabelToggle(cave, ui);
		// The transparency slider starts at 0.5 and reports ChangeTransparencyBG to the cave.
		cave.transparencySlider = Slider("TransparencySlider", ui, 0.5f, cave.gameObject, "ChangeTransparencyBG");
		cave.transparencySlider.transform.localPosition = new Vector3(400f, -300f, 0f);
		cave.TapMeTutorial = Obj("TapMeTutorial", ui, 0f, -200f);
		Label("Text", cave.TapMeTutorial, "TAP A WONDER TO LEARN ABOUT IT");
		Button("DontShowTipButton", cave.TapMeTutorial, main.gameObject, "DontShowTipAgain", 0f, -60f);
		LookControls(look, ui);
	}

	/// <summary>The labels switch: a sliding background behind ON (x -5) or OFF (x 93); both words take clicks and drags.</summary>
	static void LabelToggle(CaveMode cave, GameObject ui)
	{
		GameObject toggle = Obj("LabelToggle", ui, 420f, 300f);
		cave.labelToggleBG = Scaled(Sprite("ToggleBG", toggle, -5f).gameObject, 90f, 40f);
		cave.labelToggleOnText = ToggleWord("OnText", toggle, "ON", 0f, cave.gameObject, "TurnOnLabels");
		cave.labelToggleOffText = ToggleWord("OffText", toggle, "OFF", 88f, cave.gameObject, "TurnOffLabels");
		// The OFF word starts black, while ON keeps the label's default colour.
		cave.labelToggleOffText.color = Color.black;
	}

	static UILabel ToggleWord(string name, GameObject toggle, string text, float x, GameObject target, string function)
	{
		UILabel word = Label(name, toggle, text, x);
		// The collider is in the label's local units; with the label scaled by 24, 3.5 by 1.5
		// covers 84 by 36 UI units.
		Add<BoxCollider>(word.gameObject).size = new Vector3(3.5f, 1.5f, 1f);
		UIButtonMessage message = Add<UIButtonMessage>(word.gameObject);
		message.target = target;
		message.functionName = function;
		return word;
	}

	/// <summary>The d-pad (its collider on the dongle's parent), the gyro button and the look-around prompt.</summary>
	static void LookControls(GyroCameraController look, GameObject ui)
	{
		GameObject pad = Obj("DPad", ui, -500f, -220f);
		// The touch area belongs to DPad itself, 200 by 200 UI units, not to the background or
		// dongle sprites under it.
		Add<BoxCollider>(pad).size = new Vector3(200f, 200f, 1f);
		look.dPadBackground = Scaled(Sprite("PadBackground", pad).gameObject, 200f, 200f).GetComponent<UISprite>();
		look.dPadDongle = Scaled(Sprite("Dongle", pad).gameObject, 60f, 60f).GetComponent<UISprite>();
		// The gyro button starts hidden and sends EnableGyro to the rig's look controller.
		look.GyroButton = Hidden(Button("GyroButton", ui, look.gameObject, "EnableGyro", -500f, -60f));
		look.lookAroundPrompt = Hidden(Obj("LookAroundPrompt", ui, 0f, 100f));
		Label("Text", look.lookAroundPrompt, "LOOK AROUND BY TURNING YOUR PHONE");
		// The phone sprite is handed to the look controller separately from the prompt that
		// contains it.
		look.lookAroundPromptDeleteChild = Sprite("Phone", look.lookAroundPrompt, 0f, -60f).gameObject;
		Button("GotItButton", look.lookAroundPrompt, look.gameObject, "DeleteLookAroundPrompt", 0f, -150f);
	}

	static void Viewer(CaveMode cave, CaveMainController main, GyroCameraController look, GameObject root)
	{
		// The one hidden viewer is shared by the cave, the main controller and the look
		// controller.
		GameObject viewer = Hidden(Obj("Viewer", root));
		cave.Viewer = main.TheViewer = look.ViewerObject = viewer;
		// The backdrop sits 100 units behind the UI plane and is stretched to 1400 by 800, a
		// little larger than the 1280 by 720 layout.
		main.viewerSphereBG = Add<MeshRenderer>(Scaled(Obj("SphereBG", viewer, 0f, 0f, 100f), 1400f, 800f));
		GameObject pivot = Obj("ModelPivot", viewer);
		main.ViewedObjectModelPivot = pivot.transform;
		LeftHalf(pivot);
		// The model pivot spins about its vertical axis with a rotateAmount of 20.
		Add<PlanetRotate>(pivot).rotateAmount = new Vector3(0f, 20f, 0f);
		main.modelFingerAnimation = Hidden(Sprite("FingerAnimation", viewer).gameObject);
		LeftHalf(main.modelFingerAnimation);
		main.dragPinchNotification = Hidden(Label("DragPinchNotification", viewer, "DRAG TO SPIN, PINCH TO ZOOM", -320f, -250f).gameObject);
		// The name and the two text labels below start empty, to be filled when a wonder is
		// opened.
		main.ViewedObjectName = Label("Name", viewer, "", 0f, 300f);
		main.ViewedObjectIcons = Symbols(viewer, "Symbol", -300f, 300f);
		main.viewerTitleBGSets = Symbols(viewer, "TitleBar", -300f, 300f);
		Button("NameAudioButton", viewer, main.gameObject, "PlayNameAudio", 300f, 300f);
		main.nameAudioSource = Audio(Obj("NameAudio", viewer));
		cave.ViewerReturnButton = Button("ReturnButton", viewer, main.gameObject, "CloseViewer", -520f, 310f).GetComponent<UIButtonMessage>();
		// Centred at x 320 and 640 wide, the wing covers the right half of the 1280-wide layout.
		GameObject wing = Obj("RightWing", viewer, 320f, 0f);
		main.ViewerRightWingBackground = wing;
		Scaled(Sprite("WingBackground", wing).gameObject, 640f, 720f);
		GameObject panel = Obj("TextPanel", wing, 0f, 100f);
		Add<UIPanel>(panel);
		main.ViewerTextPanel = Add<UIDraggablePanel>(panel);
		main.ViewedObjectFunFact = Label("FunFact", panel, "");
		main.VeiwedObjectSourcesText = Label("Sources", panel, "", 0f, -150f);
		main.ViewerFunFactAudio = Button("ReadFunFactButton", wing, main.gameObject, "ReadFunFact", 0f, -310f);
		// Passing a null path leaves the video template unregistered; it is reached only through
		// this field.
		main.VideoObjectTemplate = Prefab(null, () => VideoObject("Video"));
		ViewerButtons(cave, main, viewer);
	}

	/// <summary>The split-view set, the full-screen set and the camera-mode set, and the picture they open.</summary>
	static void ViewerButtons(CaveMode cave, CaveMainController main, GameObject viewer)
	{
		// All three sets share one row at y -310, and only the split set starts shown.
		// viewerButtonSets keeps the order split, full screen, camera.
		GameObject split = Obj("SplitButtons", viewer, 0f, -310f);
		GameObject full = Hidden(Obj("FullScreenButtons", viewer, 0f, -310f));
		GameObject camera = Hidden(Obj("CameraButtons", viewer, 0f, -310f));
		main.viewerButtonSets = new[] { split, full, camera };
		main.ViewerFullScreenButton = Button("FullScreenButton", split, cave.gameObject, "ToggleFullScreen", -520f, 0f);
		Button("ModelToggleButton", split, main.gameObject, "ToggleViewerPrefab", -300f, 0f);
		Button("ExitFullScreenButton", full, main.gameObject, "ToggleFullScreen", -520f, 0f);
		// Besides sending EnterCameraMode, the camera button swaps the full-screen set for the
		// camera set.
		HideShow(Button("CameraButton", full, main.gameObject, "EnterCameraMode", -300f, 0f), new[] { full }, new[] { camera });
		Button("ExitCameraButton", camera, main.gameObject, "ExitCameraMode", -520f, 0f);

		GameObject picture = Hidden(Obj("Picture", viewer));
		ViewerPicture shown = Add<ViewerPicture>(picture);
		shown.viewedObjectPivot = main.ViewedObjectModelPivot.gameObject;
		shown.myViewedObjectPivot = Obj("PicturePivot", picture);
		// This reads the cave camera that CaveWorld created, so ViewerButtons must run after
		// CaveWorld.
		shown.CaveCamera = cave.CaveCamera.GetComponent<Camera>();
		// With a null target, Build.Button adds no UIButtonMessage, so these two buttons only show
		// or hide the picture.
		HideShow(Button("PictureButton", split, null, null, -80f, 0f), new GameObject[0], new[] { picture });
		HideShow(Button("ClosePictureButton", picture, null, null, 520f, 310f), new[] { picture }, new GameObject[0]);
	}
}
