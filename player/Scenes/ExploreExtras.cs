// Scene ExploreMode, its extras: the extras menu with its counters and unlockables, the unlock
// popup, the rocket's launch button on the map with its countdown, the supersonic jet (SST), the
// solar chart with its facts, and the pause screen's scanning beep.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>The unlockables, in the order UnlockPopup takes them: scaling, solar, astronaut, cosmonaut, rocket.</summary>
	static readonly (string name, Unlockable.UnlockType type, int max, int width, int height)[] extrasUnlocks =
	{
		("PlanetScaling", Unlockable.UnlockType.ViewObjects, 1, 400, 200),
		("SolarSystem", Unlockable.UnlockType.CorrectGuesses, 5, 200, 200),
		("Astronaut", Unlockable.UnlockType.CorrectGuesses, 10, 200, 300),
		("Cosmonaut", Unlockable.UnlockType.ViewObjects, 2, 150, 150),
		("RocketShip", Unlockable.UnlockType.ViewObjects, 3, 200, 300),
	};

	static void ExploreExtras(MainController main, GameObject root)
	{
		GameObject top = main.ExploreModeUI.transform.Find("TopButtons").gameObject;
		Unlockable[] unlocks = ExtrasMenu(root, top);
		UnlockPopup(root, unlocks);
		GameObject launch = Rocket(main, root, unlocks[4]);
		RocketRow(unlocks[4].gameObject, launch);

		GameObject sst = Solid("SST", main.worldObjectHolder.gameObject, -3f, 0.5f, -3.5f);
		Add<SSTDisableCollider>(sst);
		Audio(sst, new AudioClip("SonicBoom", 1.5f));
		Add<PlaySoundOnClick>(sst);

		SolarChart(root, top, launch, root.transform.Find("HelpPage").gameObject);
		PlaySoundOnInterval beep = Add<PlaySoundOnInterval>(Obj("ScanBeep", main.PauseScreen));
		beep.clipToPlay = new AudioClip("ScanBeep", 0.3f);
		beep.timeBetweenPlays = 5f;
	}

	/// <summary>The menu parked below the screen, the button that slides it (it wiggles each time it shows), its counters and its unlockables.</summary>
	static Unlockable[] ExtrasMenu(GameObject root, GameObject top)
	{
		GameObject go = Obj("ExtrasMenu", root, 0f, -1200f);
		ExtrasMenu menu = Add<ExtrasMenu>(go);
		GameObject button = Obj("ExtrasButton", top, 0f, -210f);
		Add<BoxCollider>(button).size = new Vector3(160f, 60f, 1f);
		Scaled(Sprite("Background", button).gameObject, 160f, 60f);
		Label("Label", button, "EXTRAS");
		UIButtonMessage message = Add<UIButtonMessage>(button);
		message.target = go;
		message.functionName = "ToggleExtrasMenu";
		Add<Animation>(button).AddClip(new AnimationClip(), "Wiggle");
		Add<PlayAnimationOnEnable>(button).animationName = "Wiggle";
		Button("CloseExtrasButton", go, go, "ToggleExtrasMenu", 540f, 300f);

		UILabel[] c = new[] { "ObjectsViewed", "PicturesTaken", "TotalQA", "UniqueQA", "TotalGuesses", "CorrectGuesses" }
			.Select((name, i) => Label(name, go, "", -300f + i * 120f, 250f)).ToArray();
		(menu.ObjectsViewed, menu.PicturesTaken, menu.TotalQA, menu.UniqueQA, menu.TotalGuesses, menu.CorrectGuesses) = (c[0], c[1], c[2], c[3], c[4], c[5]);

		GameObject list = Obj("UnlockList", go, 0f, -50f);
		Add<UIPanel>(list).clipping = UIDrawCall.Clipping.SoftClip;
		UIPanelClipByScreen clip = Add<UIPanelClipByScreen>(list);
		clip.useXScale = clip.useYScale = true;
		clip.xPerc = 1f;
		clip.xOffset = 40f;
		clip.yPerc = 0.5f;
		return extrasUnlocks.Select((u, i) => UnlockRow(list, u.name, u.type, u.max, 120f - i * 60f)).ToArray();
	}

	/// <summary>A line of the list: title, lock, progress bar and "n / max" label.</summary>
	static Unlockable UnlockRow(GameObject list, string name, Unlockable.UnlockType type, int max, float y)
	{
		GameObject row = Obj(name + "Unlock", list, 0f, y);
		Label("Title", row, Regex.Replace(name, "(?<=.)([A-Z])", " $1").ToUpper(), -400f, 0f);
		Unlockable unlock = Add<Unlockable>(row);
		unlock.mUnlockType = type;
		unlock.maxCount = max;
		unlock.LockSymbol = Sprite("Lock", row, -520f, 0f).gameObject;
		unlock.progressBar = Slider("Progress", row, 0f);
		unlock.progessCountLabel = Label("Count", row, "", 280f, 0f);
		return unlock;
	}

	/// <summary>The rocket's line also shows or hides the launch button, and lights while it is out.</summary>
	static void RocketRow(GameObject row, GameObject launch)
	{
		GameObject toggle = Button("LaunchToggle", row, null, null, 440f, 0f);
		LaunchButtonToggle show = Add<LaunchButtonToggle>(toggle);
		show.showHideLabel = toggle.transform.Find("Label").GetComponent<UILabel>();
		show.launchButton = launch;
		Add<DisableSpriteIfOtherDisabled>(Sprite("LaunchLight", row, 560f, 0f).gameObject).target = launch;
	}

	/// <summary>The popup parked below the screen: icon, its title and text, a glow, the dismiss button, and an icon texture an unlock.</summary>
	static void UnlockPopup(GameObject root, Unlockable[] u)
	{
		GameObject go = Obj("UnlockPopup", root, 0f, -1200f);
		UnlockPopup popup = Add<UnlockPopup>(go);
		Add<AnimationColorSpriteHelper>(Scaled(Sprite("Glow", go, 0f, 60f).gameObject, 400f, 220f)).myColor = new Color(1f, 0.85f, 0.3f, 1f);
		popup.icon = Add<UITexture>(Obj("Icon", go, 0f, 60f));
		popup.iconLabel = Label("IconLabel", go, "", 0f, -70f);
		popup.descLabel = Label("Description", go, "", 0f, -110f);
		Button("DismissButton", go, go, "Dismiss", 0f, -180f);
		(popup.Unlock_Scalar, popup.Unlock_Solar, popup.Unlock_Astro, popup.Unlock_Cosmo, popup.Unlock_Rocket) = (u[0], u[1], u[2], u[3], u[4]);
		Texture2D[] t = extrasUnlocks.Select(e => Icon(e.name + "Icon", e.width, e.height)).ToArray();
		(popup.Unlock_Scalar_Texture, popup.Unlock_Solar_Texture, popup.Unlock_Astro_Texture, popup.Unlock_Cosmo_Texture, popup.Unlock_Rocket_Texture) =
			(t[0], t[1], t[2], t[3], t[4]);
		popup.Unlock_VR_Mode = Icon("VRModeIcon", 300, 150);
	}

	static Texture2D Icon(string name, int width, int height)
	{
		Texture2D icon = new Texture2D(width, height);
		icon.name = name;
		return icon;
	}

	/// <summary>
	/// The launch button on the map (tapped through the AR camera; its collider off until the rocket
	/// is out) with its pulsing sign and the upright rocket drawn over the map with its flames and
	/// smoke; the countdown in the interface.
	/// </summary>
	static GameObject Rocket(MainController main, GameObject root, Unlockable unlock)
	{
		GameObject go = Solid("LaunchButton", main.worldObjectHolder.gameObject, 3.5f, 0.5f, -3f);
		go.GetComponent<Collider>().enabled = false;
		RocketController rocket = Add<RocketController>(go);
		Audio(go, new AudioClip("RocketLaunch", 12f));
		rocket.rocketUnlock = unlock;
		rocket.theButton = Hidden(Marker("LaunchSign", go, 0f, 1.5f));
		ScalePulse pulse = Add<ScalePulse>(rocket.theButton);
		pulse.startScale = 0.8f;
		pulse.endScale = 1.2f;
		GameObject ship = rocket.theShip = Hidden(Marker("Rocket", go, 0f, 2f));
		Add<ForceRotation>(ship);
		Add<SetRenderQueue>(ship);
		Add<ParticleSystem>(Obj("Flames", ship, 0f, -1f));
		Add<ParticleSystem>(Obj("Smoke", ship, 0f, -1.5f));
		rocket.countDownLabel = Label("Countdown", root, "", 0f, 150f);
		rocket.countDown = Hidden(rocket.countDownLabel.gameObject);
		return go;
	}

	/// <summary>
	/// The solar chart that its button opens: it dims the screen, puts the launch button and the help
	/// away, lays its planets in a circle, sizes its frame and sun to the screen, shows a first-time
	/// tip once and cycles its facts until they are tapped away.
	/// </summary>
	static void SolarChart(GameObject root, GameObject top, GameObject launch, GameObject help)
	{
		GameObject[] nothing = new GameObject[0];
		GameObject chart = Hidden(Obj("SolarChart", root));
		GameObject dimmer = Hidden(Scaled(Sprite("Dimmer", root).gameObject, 1280f, 720f));
		dimmer.GetComponent<UISprite>().color = new Color(0f, 0f, 0f, 0.5f);
		ShowHide("SolarChartButton", top, null, null, nothing, new[] { chart }, 0f, -280f);
		ShowHide("CloseChartButton", chart, null, null, new[] { chart }, nothing, 540f, 300f);
		Add<RequireSolarChartHelp>(chart);
		Add<EnableOtherOnEnable>(chart).targetToEnable = dimmer;
		Add<DisableOtherOnEnable>(chart).targetToDisable = launch;
		Add<DisableOthersOnEnable>(chart).hideThese = new[] { help };

		GameObject frame = Scaled(Sprite("ChartFrame", chart).gameObject, 600f, 500f);
		ResizeByScreen frameSize = Add<ResizeByScreen>(frame);
		frameSize.scaleWidth = true;
		MatchScaleToX picture = Add<MatchScaleToX>(Scaled(Obj("ChartPicture", frame), 1f, 0.6f));
		picture.mResize = frameSize;
		GameObject sun = Sprite("Sun", chart).gameObject;
		ResizeByScreen sunSize = Add<ResizeByScreen>(sun);
		sunSize.scaleWidth = true;
		sunSize.percentWidth = 0.15f;
		Add<ScaleSet>(sun);

		GameObject orbits = Obj("Orbits", chart);
		orbits.transform.localRotation = Quaternion.Euler(-70f, 0f, 0f);
		MakeCircle circle = Add<MakeCircle>(orbits);
		circle.girth = 250f;
		circle.height = 0f;
		circle.mPoint = MakeCircle.PointStyle.Center;
		circle.makeCircle = true;
		foreach (string planet in new[] { "Mercury", "Venus", "Earth", "Mars" })
			Scaled(Sprite(planet, orbits).gameObject, 40f, 40f);

		Add<LineWidthByScreen>(Label("ChartText", chart, "The inner planets in their orbits about the Sun.", 0f, 300f).gameObject);
		Add<DisableAfterFirstTime>(Label("FirstTimeTip", chart, "Tap a fact to put the facts away.", 0f, -200f).gameObject);
		GameObject facts = Obj("PlanetFacts", chart, 0f, -250f);
		Add<BoxCollider>(facts).size = new Vector3(600f, 60f, 1f);
		ObjectCycle cycle = Add<ObjectCycle>(facts);
		cycle.cycleTime = 3f;
		cycle.dismissOnClick = true;
		cycle.CycleObjects = new[] { "A day on Venus is longer than its year.", "Mars has the tallest volcano of the planets.", "Mercury has no moon." }
			.Select((text, i) => Label("Fact" + i, facts, text).gameObject).ToArray();
	}
}
