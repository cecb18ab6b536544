// Scene mainQ, its extras: the space background behind the menu (scrolling stars, a glow of
// changing colours, objects drifting across), the orb that shrinks away as the menu appears, and
// the menu's two links.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void MenuExtras(GameObject root, GameObject menu)
	{
		GameObject back = Obj("MenuBackground", root, 0f, 0f, 50f);
		GameObject stars = Scaled(Marker("Stars", back), 1280f, 720f);
		MaterialScroller scroller = Add<MaterialScroller>(stars);
		scroller.scrollAmount = new Vector2(0.02f, 0f);
		RenderQueue queue = Add<RenderQueue>(stars);
		queue.rendQ = 1000;
		queue.refresh = true;
		Add<RandomColorsAlphas>(Scaled(Marker("Nebula", back), 1280f, 720f)).colors =
			new[] { new Color(0.3f, 0.4f, 1f), new Color(0.7f, 0.3f, 0.9f), new Color(0.2f, 0.8f, 0.8f) };
		RandomBackgroundObjects drift = Add<RandomBackgroundObjects>(Obj("Drifters", back));
		drift.spawnRange = 900f;
		drift.starBackground = scroller;
		drift.potentialChildren = new[] { Drifter("Comet", 60f), Drifter("Satellite", 80f) };

		Add<SelectOrb>(Scaled(Sprite("IntroOrb", root).gameObject, 300f, 300f));
		Add<OpenURLOnClick>(Button("WebsiteButton", menu, null, null, -200f, -240f)).pathToOpen = "http://telranix.example";
		Add<InlineURLOnClick>(Button("PrivacyButton", menu, null, null, 200f, -240f)).url = "http://telranix.example/privacy";
	}

	/// <summary>A drifting object's prefab, its world size that of size UI units.</summary>
	static GameObject Drifter(string name, float size)
	{
		return Prefab(null, () => Scaled(Marker(name), UIUnits(size), UIUnits(size), UIUnits(size)));
	}
}
