// Scene ExploreMode: until it holds what its scripts use, a camera so that it loads.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void ExploreMode() { Camera("Camera", null); }
}
