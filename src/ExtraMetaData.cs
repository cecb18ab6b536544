/*
 * Per-prefab values for the viewer. SetNode lifts a loaded model by myPositionModifierY along the
 * pivot's up axis.
 */
using UnityEngine;

public class ExtraMetaData : MonoBehaviour {

	public float myPositionModifierY;
	public float myZoomModeScale = 0.75f;
}
