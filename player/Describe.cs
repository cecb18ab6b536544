// What the player's show command prints of an object: its texts, values and the parts that are
// switched off, its place when it is not at its parent's origin.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds the suffix that Player.ShowTree prints after an object's name, listing only what differs
/// from the usual defaults.
/// </summary>
public static class Describe
{
	/// <summary>
	/// Returns an empty string when nothing differs, otherwise two spaces and a comma-separated
	/// list, such as "  pos (1, 0, 0), \"OK\"".
	/// </summary>
	public static string State(GameObject go)
	{
		List<string> parts = new List<string>();
		Transform t = go.transform;
		if (t.localPosition != Vector3.zero) parts.Add("pos " + Vec(t.localPosition));
		// The rotation is compared as a quaternion but printed as local Euler angles in degrees.
		if (t.localRotation != Quaternion.identity) parts.Add("rot " + Vec(t.localEulerAngles));
		if (t.localScale != Vector3.one) parts.Add("scale " + Vec(t.localScale));
		foreach (Component c in go.GetComponents<Component>())
			Add(parts, c);
		return parts.Count == 0 ? string.Empty : "  " + string.Join(", ", parts);
	}

	static void Add(List<string> parts, Component c)
	{
		UIWidget widget = c as UIWidget;
		if (widget != null)
		{
			// A disabled widget is reported here, which is why the MonoBehaviour check at the end
			// skips widgets.
			if (!widget.enabled) parts.Add(c.GetType().Name + " off");
			if (widget.color != Color.white) parts.Add("colour " + Col(widget.color));
		}
		// Newlines are escaped so a multi-line label still fits on one printed line.
		if (c is UILabel) parts.Add("\"" + ((UILabel)c).text.Replace("\n", "\\n") + "\"");
		if (c is UISlider) parts.Add("value " + Num(((UISlider)c).sliderValue));
		if (c is UICheckbox) parts.Add(((UICheckbox)c).isChecked ? "checked" : "unchecked");
		if (c is UITexture && ((UITexture)c).mainTexture != null) parts.Add("texture " + ((UITexture)c).mainTexture.name);
		if (c is Camera) parts.Add(((Camera)c).enabled ? "camera fov " + Num(((Camera)c).fieldOfView) : "camera off");
		if (c is Light) parts.Add(((Light)c).enabled ? "light" : "light off");
		if (c is Collider && !((Collider)c).enabled) parts.Add("collider off");
		if (c is Renderer) Render(parts, (Renderer)c);
		if (c is AudioSource) Sound(parts, (AudioSource)c);
		if (c is CustomMegaBook) parts.Add("page " + Num(((CustomMegaBook)c).page));
		// Any other script that is switched off is named by its type.
		if (c is MonoBehaviour && !((MonoBehaviour)c).enabled && !(c is UIWidget)) parts.Add(c.GetType().Name + " off");
	}

	static void Render(List<string> parts, Renderer r)
	{
		// A hidden renderer is reported as off alone; its material is not described.
		if (!r.enabled) { parts.Add("renderer off"); return; }
		Material m = r.sharedMaterial;
		// sharedMaterial is read, so describing the renderer does not create a separate material
		// instance.
		if (m.color != Color.white) parts.Add("colour " + Col(m.color));
		if (m.mainTexture != null) parts.Add("texture " + m.mainTexture.name);
	}

	static void Sound(List<string> parts, AudioSource a)
	{
		string clip = a.clip == null ? "no clip" : a.clip.name;
		parts.Add("audio " + clip + (a.isPlaying ? " playing" : string.Empty) + " volume " + Num(a.volume));
	}

	/// <summary>
	/// Prints up to two decimals and drops trailing zeros: 2 gives "2", 0.5 gives "0.5" and 1.234
	/// gives "1.23".
	/// </summary>
	static string Num(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
	static string Vec(Vector3 v) { return "(" + Num(v.x) + ", " + Num(v.y) + ", " + Num(v.z) + ")"; }
	static string Col(Color c) { return "(" + Num(c.r) + ", " + Num(c.g) + ", " + Num(c.b) + ", " + Num(c.a) + ")"; }
}
