// Replacement for the UI kit (its 2.x version): the slider and checkbox that send their change to
// a receiver, the button that sends a message on click, the grid that lays its children out, the
// draggable panel's reset and the alpha tween that fades widgets over simulated time.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float rawValue = 1f;

	/// <summary>0..1; a change is sent to eventReceiver's functionName.</summary>
	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == rawValue) return;
			rawValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked;
	bool mSet;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			mSet = true;
			Set(value, false);
		}
	}

	/// <summary>startsChecked applies unless isChecked was set before.</summary>
	void Start()
	{
		if (!mSet) Set(startsChecked, true);
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state, bool force)
	{
		bool changed = force || mChecked != state;
		mChecked = state;
		if (!changed || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
		receiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>On click sends functionName to target (itself when none), with the button as the argument.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>Lays its active children out in name order, one cell apart, on Start and when repositionNow is set.</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) children.Add(child);
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		for (int i = 0; i < children.Count; i++)
		{
			float z = children[i].localPosition.z;
			children[i].localPosition = arrangement == Arrangement.Horizontal ? new Vector3(i * cellWidth, 0f, z) : new Vector3(0f, -i * cellHeight, z);
		}
	}
}

/// <summary>Nothing drags it here; ResetPosition scrolls the content back to where it started.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	bool mRemembered;
	Vector3 mStartPosition;
	Vector2 mStartClip;

	void Awake() { Remember(); }

	/// <summary>Before Awake the content is still where it started.</summary>
	void Remember()
	{
		if (mRemembered) return;
		mRemembered = true;
		mStartPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) mStartClip = new Vector2(panel.clipRange.x, panel.clipRange.y);
	}

	public void ResetPosition()
	{
		Remember();
		transform.localPosition = mStartPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null) return;
		Vector4 clip = panel.clipRange;
		clip.x = mStartClip.x;
		clip.y = mStartClip.y;
		panel.clipRange = clip;
	}
}

/// <summary>
/// Fades the widgets on its object and below it (else the panel, else the renderer's material) from
/// one alpha to another over simulated time, then disables itself.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
	public float from = 1f;
	public float to = 1f;
	public float duration = 1f;
	float mElapsed;

	public float alpha
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
			if (widgets.Length > 0) return widgets[0].alpha;
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) return panel.alpha;
			return renderer != null ? renderer.material.color.a : 1f;
		}
		set
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
			foreach (UIWidget w in widgets) w.alpha = value;
			if (widgets.Length > 0) return;
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null) panel.alpha = value;
			else if (renderer != null) SetMaterialAlpha(renderer.material, value);
		}
	}

	static void SetMaterialAlpha(Material m, float value)
	{
		Color c = m.color;
		c.a = value;
		m.color = c;
	}

	/// <summary>Starts a fade on the object (reusing its tween); a duration of 0 or less sets the alpha at once.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>();
		if (tween == null) tween = go.AddComponent<TweenAlpha>();
		tween.from = tween.alpha;
		tween.to = alpha;
		tween.duration = duration;
		tween.mElapsed = 0f;
		if (duration > 0f)
		{
			tween.enabled = true;
			return tween;
		}
		tween.alpha = alpha;
		tween.enabled = false;
		return tween;
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(mElapsed / duration) : 1f;
		alpha = t >= 1f ? to : Mathf.Lerp(from, to, t);
		if (t >= 1f) enabled = false;
	}
}
