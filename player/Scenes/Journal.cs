// Scene GameLevelSelect: the seek-and-find journal on a desk that LevelSelectScene drives. In the
// room, the desk (lamp, speaker), the journal and its page buttons lie on the x-z plane under the
// scene camera that looks down; the HUD, the prompts, the zoom holders, the titles and the loading
// panel are in the UI.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Missions 0..9, as the journal's pages 3..12 and clue pages 13..22 give: lastMissionPage is 9,
	/// with a page, photo, text and loading screen each.
	/// </summary>
	const int JournalMissions = 10;

	static void GameLevelSelect()
	{
		LevelSelectScene scene = Add<LevelSelectScene>(Obj("LevelSelect"));
		scene.lastMissionPage = JournalMissions - 1;
		scene.lightClickSound = new AudioClip("LightClick", 0.5f);
		scene.pageFlip = new[] { new AudioClip("PageFlip1", 1f), new AudioClip("PageFlip2", 1f), new AudioClip("PageFlip3", 1f) };
		scene.starStampSound = new AudioClip("StarStamp", 1f);
		GameObject room = Obj("Room");
		DeskAndCamera(scene, room);
		JournalPages(scene, room);
		GameObject root = UIRoot(out Camera uiCam);
		JournalHud(scene, root);
		JournalPrompts(scene, root);
		JournalZoom(scene, root);
		JournalLoading(scene, root);
		JournalIntro(scene, root);
		scene.blockSwipePinchMenus = new[] { scene.quitPrompt, scene.unlockDigitalPrompt, scene.zoomPhotoHolder };
	}

	static void DeskAndCamera(LevelSelectScene scene, GameObject room)
	{
		Camera cam = Camera("SceneCamera", null, 60f, "MainCamera");
		cam.transform.position = new Vector3(0.4f, 2.5f, -0.8f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		scene.sceneCam = cam;
		scene.cameraPosDesk = Obj("CameraPosDesk", room, 0.4f, 2.5f, -0.8f).transform;
		scene.cameraPosJournal = Obj("CameraPosJournal", room, 0.4f, 1.2f, -0.4f).transform;

		scene.sceneLights = Obj("SceneLights", room);
		Light("RoomLight", scene.sceneLights);
		Light lampLight = Light("LampLight", scene.sceneLights);

		Model("Desk", room, 0.4f, -0.05f, -0.4f, 5f, 0.1f, 3f);
		RandomDeskStuff lamp = Add<RandomDeskStuff>(Model("DeskLamp", room, -1.2f, 0.15f, 0.2f, 0.3f, 0.3f, 0.3f));
		lamp.isLight = true;
		lamp.deskLights = lampLight;
		lamp.deskLightClick = new AudioClip("LampClick", 0.5f);
		GameObject speakerObj = Model("Speaker", room, 2f, 0.15f, 0.2f, 0.3f, 0.3f, 0.3f);
		RandomDeskStuff speaker = Add<RandomDeskStuff>(speakerObj);
		speaker.isSpeaker = true;
		speaker.bgMusic = Audio(speakerObj, new AudioClip("JournalMusic", 60f));
		speaker.bgMusic.volume = 0.25f;
		speaker.bgMusic.loop = true;
		speaker.bgMusic.playOnAwake = true;
	}

	/// <summary>The journal, and beside it (so that the cover shows while the journal is dark) its page buttons.</summary>
	static void JournalPages(LevelSelectScene scene, GameObject room)
	{
		GameObject journal = Obj("Journal", room, 0.4f, 0f, -0.4f);
		Add<MeshRenderer>(journal);
		scene.sceneJournal = Add<CustomMegaBook>(journal);

		GameObject pages = Obj("PageButtons", room, 0.4f, 0f, -0.4f);
		scene.openBookButton = Model("OpenBookButton", pages, 0.35f, 0.05f, 0f, 0.7f, 0.05f, 0.9f);
		scene.startCluesButton = PageButton("StartCluesButton", pages, 0.45f, -0.3f);
		scene.zoomPhotoButton = PageButton("ZoomPhotoButton", pages, -0.35f, 0.1f, 0.4f, 0.3f);
		scene.zoomTextButton = PageButton("ZoomTextButton", pages, 0.35f, 0.1f, 0.4f, 0.3f);
		scene.playWhiteNoiseButton = PageButton("PlayWhiteNoiseButton", pages, -0.35f, -0.2f);
		Audio(scene.playWhiteNoiseButton, new AudioClip("WhiteNoise", 5f));
		Add<PlaySoundOnClick>(scene.playWhiteNoiseButton);
		scene.startMissionButton = PageButton("StartMissionButton", pages, 0.45f, -0.3f);
		scene.startARButton = PageButton("StartARButton", pages, -0.35f, 0f);
		scene.startDigitalButton = PageButton("StartDigitalButton", pages, 0.35f, 0f);
		scene.digitalModeLock = PageButton("DigitalModeLock", pages, 0.35f, 0f);
		scene.digitalModeLock.transform.localPosition += new Vector3(0f, 0.02f, 0f);
		scene.startGameFinalButton = PageButton("StartGameFinalButton", pages, 0.45f, -0.3f);
		scene.tutorial_AR = Hidden(Flat("ARInstructions", pages, -0.35f, 0f, 0.5f, 0.6f));
		scene.tutorial_Digital = Hidden(Flat("DigitalInstructions", pages, -0.35f, 0f, 0.5f, 0.6f));

		scene.starHolder = Hidden(Scaled(Obj("StarHolder", pages, -0.35f, 0.02f, -0.3f), 0.1f, 0.01f, 0.1f));
		scene.ratingStars = new GameObject[3];
		for (int i = 0; i < 3; i++)
			scene.ratingStars[i] = Flat("Star" + (i + 1), scene.starHolder, (i - 1) * 1.2f, 0f, 1f, 1f);

		scene.tableOfContents = Hidden(Obj("TableOfContents", pages, 0.35f, 0f, 0f));
		for (int i = 0; i < JournalMissions; i++)
			ContentsEntry(scene, i);
	}

	/// <summary>A line of the table of contents: taps flip to its mission; one of three star marks shows its rating.</summary>
	static void ContentsEntry(LevelSelectScene scene, int index)
	{
		GameObject line = Model("Entry" + index, scene.tableOfContents, 0f, 0.02f, 0.3f - index * 0.1f, 0.5f, 0.01f, 0.08f);
		TableOfContentsEntry entry = Add<TableOfContentsEntry>(line);
		entry.myIndex = index;
		entry.sceneController = scene;
		entry.earnedStarsArray = new[] { Flat("OneStar", line, 0.4f, 0f, 1f, 1f), Flat("TwoStars", line, 0.4f, 0f, 1f, 1f), Flat("ThreeStars", line, 0.4f, 0f, 1f, 1f) };
	}

	static void JournalHud(LevelSelectScene scene, GameObject root)
	{
		GameObject target = scene.gameObject;
		scene.HUD = Hidden(Obj("HUD", root));
		SendMessageOnClick back = Add<SendMessageOnClick>(Button("BackButton", scene.HUD, null, null, -540f, -310f));
		back.target = target;
		back.messageToSend = "BackButton";
		back.TriggerOnEscape = true;
		Button("NextButton", scene.HUD, target, "NextButton", 540f, -310f);
		scene.tableOfContentsButton = Hidden(Button("TableOfContentsButton", scene.HUD, target, "TabletOfContents", -540f, 310f));
		Button("MenuButton", scene.HUD, target, "PromptQuitToMenu", 540f, 310f);
		HelpPage(scene.HUD);
	}

	static void JournalPrompts(LevelSelectScene scene, GameObject root)
	{
		GameObject target = scene.gameObject;
		scene.quitPrompt = Hidden(Obj("QuitPrompt", root));
		Label("Question", scene.quitPrompt, "Back to the main menu?", 0f, 80f);
		Button("YesQuit", scene.quitPrompt, target, "YesQuit", -120f, -40f);
		Button("NoQuit", scene.quitPrompt, target, "NoQuit", 120f, -40f);

		GameObject unlock = scene.unlockDigitalPrompt = Hidden(Obj("UnlockPrompt", root));
		Label("Message", unlock, "The digital mode comes with the full version. Unlock it from the main menu.", 0f, 80f);
		HideShow(Button("PlayARInstead", unlock, target, "StartARInstructions", -120f, -40f), new[] { unlock }, new GameObject[0]);
		HideShow(Button("CloseUnlockPrompt", unlock, null, null, 120f, -40f), new[] { unlock }, new GameObject[0]);
	}

	/// <summary>The zoomed photo (no collider: any tap closes it) and the scrolling text with its close button.</summary>
	static void JournalZoom(LevelSelectScene scene, GameObject root)
	{
		scene.zoomPhotoHolder = Hidden(Obj("ZoomPhotoHolder", root));
		scene.zoomTextHolder = Hidden(Obj("ZoomTextHolder", root));
		GameObject panel = Obj("ZoomTextPanel", scene.zoomTextHolder);
		Add<UIPanel>(panel).clipping = UIDrawCall.Clipping.SoftClip;
		scene.zoomTextDragPanel = Add<UIDraggablePanel>(panel);
		scene.zoomPhotos = new GameObject[JournalMissions];
		scene.zoomTextBoxes = new GameObject[JournalMissions];
		for (int i = 0; i < JournalMissions; i++)
		{
			scene.zoomPhotos[i] = Scaled(Sprite("ZoomPhoto" + i, scene.zoomPhotoHolder).gameObject, 600f, 450f);
			scene.zoomTextBoxes[i] = Label("ZoomText" + i, panel, "Mission " + i + " case notes: where the stolen object was last seen.").gameObject;
		}
		HideShow(Button("CloseZoomText", scene.zoomTextHolder, null, null, 0f, -300f), new[] { scene.zoomTextHolder }, new GameObject[0]);
	}

	/// <summary>The loading panel: the mission's text and photo, a transmission that types itself (smaller as it grows), the bar.</summary>
	static void JournalLoading(LevelSelectScene scene, GameObject root)
	{
		GameObject panel = scene.monologuePanel = Hidden(Obj("MonologuePanel", root));
		scene.loadingText = Label("LoadingText", panel, "", 0f, 250f);
		GameObject photos = Obj("LoadingPhotos", panel);
		scene.missionLoadingTexts = new string[JournalMissions];
		scene.missionLoadingPhotos = new GameObject[JournalMissions];
		for (int i = 0; i < JournalMissions; i++)
		{
			scene.missionLoadingTexts[i] = "Mission " + i + ": follow the plane and find where it lands.";
			scene.missionLoadingPhotos[i] = Scaled(Sprite("LoadingPhoto" + i, photos).gameObject, 400f, 300f);
		}
		GameObject transmission = Label("Transmission", panel, "", 0f, -200f).gameObject;
		Add<UILabelGibberish>(transmission);
		ScaleTextToLineWidth scale = Add<ScaleTextToLineWidth>(transmission);
		scale.maxScale = 24f;
		scale.maxScaleChars = 20f;
		scale.minScale = 14f;
		scale.minScaleChars = 200f;
		scene.loadingBar = Slider("LoadingBar", panel, 0f);
		scene.loadingBar.transform.localPosition = new Vector3(0f, -300f, 0f);
		scene.fadeInObjects = new[] { scene.loadingText.gameObject, photos, scene.loadingBar.gameObject };
		foreach (GameObject go in scene.fadeInObjects)
			foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.alpha = 0f;
	}

	/// <summary>The title and the first hint, which the journal hides when it opens straight on a mission.</summary>
	static void JournalIntro(LevelSelectScene scene, GameObject root)
	{
		scene.introScreen = Obj("IntroScreen", root);
		Label("Title", scene.introScreen, "SEEK AND FIND", 0f, 320f);
		scene.mainMenuScreen = Obj("StartHint", root);
		Label("Hint", scene.mainMenuScreen, "Tap to turn on the light, then tap the journal.", 0f, -320f);
	}

	/// <summary>How to use the journal, until its don't-show-again box is kept ticked; a short hint shows instead.</summary>
	static void HelpPage(GameObject hud)
	{
		GameObject hint = Hidden(Obj("SwipeHint", hud));
		Label("Text", hint, "Swipe to turn the pages.", 0f, -250f);
		GameObject help = Obj("HelpPage", hud);
		Label("HowTo", help, "Swipe or use Next and Back to turn the pages, tap a line of the contents to open its mission, pinch to look closer.", 0f, 250f);
		DontShowPageAgain page = Add<DontShowPageAgain>(help);
		page.dontShowCheckbox = Checkbox("DontShowHelpAgain", help, null, null);
		page.dontShowCheckbox.transform.localPosition = new Vector3(-200f, -230f, 0f);
		page.showThisInstead = hint;
		HideShow(Button("CloseHelp", help, null, null, 0f, -230f), new[] { help }, new[] { hint });
	}

	/// <summary>A solid box of the given size at a local place.</summary>
	static GameObject Model(string name, GameObject parent, float x, float y, float z, float sx, float sy, float sz)
	{
		return Scaled(Solid(name, parent, x, y, z), sx, sy, sz);
	}

	/// <summary>A hidden button drawn on the page, a thin box that the scene camera's taps hit.</summary>
	static GameObject PageButton(string name, GameObject parent, float x, float z, float sx = 0.3f, float sz = 0.1f)
	{
		return Hidden(Model(name, parent, x, 0.02f, z, sx, 0.01f, sz));
	}

	/// <summary>A drawing on the page that taps go through.</summary>
	static GameObject Flat(string name, GameObject parent, float x, float z, float sx, float sz)
	{
		return Scaled(Marker(name, parent, x, 0.01f, z), sx, 0.01f, sz);
	}
}
