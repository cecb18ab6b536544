// Replacement for the UI kit (its 2.x version): widgets with colour, alpha and enabled state,
// labels, sprites and textures, panels and their clipping, the root that scales the interface, the
// UI camera that turns touches into OnClick, and the kit's sound helper. Nothing is drawn: a
// widget keeps its state, and its size is its transform's localScale in UI units.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}
}

public class UILabel : UIWidget
{
	public int lineWidth;
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIWidget { }

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIDrawCall
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 clipRange;
	public float alpha = 1f;
}

/// <summary>Scales the interface so that activeHeight UI units span the screen's height (-1..1 in the world).</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	public int activeHeight { get { return manualHeight; } }

	void Awake() { Scale(); }

	void Update() { Scale(); }

	void Scale() { transform.localScale = Vector3.one * (2f / activeHeight); }
}

/// <summary>A finger that goes down and comes up on the same collider clicks it.</summary>
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> enabledCameras = new List<UICamera>();
	readonly Dictionary<int, Collider> pressed = new Dictionary<int, Collider>();

	/// <summary>The camera of the most recently enabled UI camera, or null when none is enabled.</summary>
	public static Camera mainCamera
	{
		get { return enabledCameras.Count > 0 ? enabledCameras[enabledCameras.Count - 1].camera : null; }
	}

	void OnEnable() { enabledCameras.Add(this); }

	/// <summary>Also runs when it is destroyed while enabled.</summary>
	void OnDisable() { enabledCameras.Remove(this); }

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began) pressed[touch.fingerId] = Hit(touch.position);
			else if (touch.phase == TouchPhase.Ended) Release(touch);
		}
	}

	void Release(Touch touch)
	{
		Collider down;
		if (!pressed.TryGetValue(touch.fingerId, out down)) return;
		pressed.Remove(touch.fingerId);
		if (down != null && Hit(touch.position) == down)
			down.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	Collider Hit(Vector2 position)
	{
		RaycastHit hit;
		return Physics.Raycast(camera.ScreenPointToRay(position), out hit) ? hit.collider : null;
	}
}

public static class NGUITools
{
	public static void PlaySound(AudioClip clip) { PlaySound(clip, 1f); }

	/// <summary>No sound is heard: says which clip plays.</summary>
	public static void PlaySound(AudioClip clip, float volume)
	{
		if (clip != null) Runtime.Say("Sound: plays " + clip.name);
	}
}
