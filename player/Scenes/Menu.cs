// Scenes Preloader, PreloaderScene and mainQ: the loaders and the main menu.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>
	/// Registers the two menu themes; RandomMusic in MainMenu names these same paths, so a renamed
	/// clip must change in both places.
	/// </summary>
	static void MenuAssets()
	{
		Clip("Music/MenuTheme", 20f);
		Clip("Music/WorldTour", 20f);
	}

	static void Preloader()
	{
		GameObject root = UIRoot(out Camera uiCam);
		GameObject start = Button("StartButton", root, null, null);
		UISlider bar = Slider("ProgressBar", root, 0f);
		Hidden(bar.gameObject);
		// Inside this method the name Preloader in a type position means the component class,
		// since C# looks up only types there.
		Preloader loader = Add<Preloader>(Obj("Preloader"));
		loader.progressBar = bar;
		loader.startButton = start;
	}

	static void PreloaderScene()
	{
		GameObject root = UIRoot(out Camera uiCam);
		PreloaderScene loader = Add<PreloaderScene>(Obj("PreloaderScene"));
		// mainQ is the name Register gives to MainMenu, so this loader leads on to the scene built
		// below.
		loader.mainSceneName = "mainQ";
		loader.loadingBar = Slider("LoadingBar", root, 0f);
	}

	static void MainMenu()
	{
		GameObject music = Obj("BGMusic");
		Audio(music).volume = 0.25f;
		Add<RandomMusic>(music).musicNames = new[] { "Music/MenuTheme", "Music/WorldTour" };

		GameObject root = UIRoot(out Camera uiCam);
		GameObject scenes = Obj("SceneController");
		SceneController controller = Add<SceneController>(scenes);
		// Must match a scene name passed to Runtime.AddScene in Register.
		controller.SeekAndFindSceneName = "GameLevelSelect";

		GameObject menu = Obj("MainMenu", root);
		controller.mainMenuGUI = menu;
		UILabel title = Label("Title", menu, "MAIN MENU", 0f, 250f);
		// The click messages go to the SceneController's object, so each method name must exist on
		// a component there; the three buttons sit 80 UI units apart.
		GameObject explore = Button("ExploreButton", menu, scenes, "LoadExploreMode", 0f, 80f);
		GameObject seek = Button("SeekAndFindButton", menu, scenes, "LoadSeekAndFindMode", 0f, 0f);
		GameObject vr = Button("VirtualRealityButton", menu, scenes, "LoadVirtualRealityMode", 0f, -80f);
		// Only the title and these three buttons are listed; the buttons that PurchaseMenu and
		// MenuExtras later add under menu are not.
		controller.mainMenuFadeStuff = new[] { title.gameObject, explore, seek, vr };
		GameObject clouds = Sprite("Clouds", root).gameObject;
		Add<Animation>(clouds);
		controller.cloudAnimation = clouds;

		// Only the explore and virtual reality screens get a picture faded in by hand; the
		// seek-and-find screen has none.
		controller.ExploreModeLoadGUI = LoadScreen("ExploreLoading", root, "EXPLORE MODE", out controller.ExploreModeFadeInStuff);
		controller.ExploreModeManualFadeInStuff = Hidden(Sprite("ExploreGlobe", controller.ExploreModeLoadGUI).gameObject);
		controller.SeekAndFindLoadGUI = LoadScreen("SeekAndFindLoading", root, "SEEK AND FIND", out controller.SeekAndFindFadeInStuff);
		controller.VirtualRealityLoadGUI = LoadScreen("VirtualRealityLoading", root, "VIRTUAL REALITY", out controller.VirtualRealityFadeInStuff);
		controller.VirtualRealityManualFadeInStuff = Hidden(Sprite("Goggles", controller.VirtualRealityLoadGUI).gameObject);

		UISlider bar = Slider("ProgressBar", root, 0f);
		bar.transform.localPosition = new Vector3(0f, -300f, 0f);
		controller.progressBar = bar;
		controller.progressBarFadeAssets = new[] { bar.gameObject };
		Hidden(bar.gameObject);
		Store(root);
		PurchaseMenu(root, menu);
		MenuExtras(root, menu);
	}

	/// <summary>A hidden loading screen whose title and picture fade in.</summary>
	static GameObject LoadScreen(string name, GameObject root, string text, out GameObject[] fadeIn)
	{
		GameObject screen = Hidden(Obj(name, root));
		fadeIn = new[] { Label("Title", screen, text, 0f, 200f).gameObject, Sprite("Picture", screen).gameObject };
		return screen;
	}
}
