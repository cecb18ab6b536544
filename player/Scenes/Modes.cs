// The mode scenes, until each holds what its scripts use: a camera, so that they load.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void ExploreMode() { Camera("Camera", null); }
	static void GameLevelSelect() { Camera("Camera", null); }
	static void GameMode() { Camera("Camera", null); }
	static void VirtualReality() { Camera("Camera", null); }
}
