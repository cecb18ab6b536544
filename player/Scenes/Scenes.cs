// The scenes in build order, and the assets they load from Resources.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Runtime.AddScene("Preloader", Preloader);
		Runtime.AddScene("mainQ", MainMenu);
		Runtime.AddScene("PreloaderScene", PreloaderScene);
		Runtime.AddScene("ExploreMode", ExploreMode);
		Runtime.AddScene("GameLevelSelect", GameLevelSelect);
		Runtime.AddScene("GameMode", GameMode);
		Runtime.AddScene("LevelSelectGame", VirtualReality);
		MenuAssets();
		GameModeAssets();
		ExploreAssets();
		CaveAssets();
	}
}
