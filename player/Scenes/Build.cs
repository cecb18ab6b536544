// Helpers that build scene objects in code as an editor would: objects under parents at local
// places, the UI root with its camera, widgets, buttons and blank placeholder assets.
using System;
using UnityEngine;

public static class Build
{
	public const int UIHeight = 720;

	public static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static GameObject Obj(string name, GameObject parent, float x, float y, float z = 0f)
	{
		GameObject go = Obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	public static GameObject Hidden(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static GameObject Scaled(GameObject go, float x, float y, float z = 1f)
	{
		go.transform.localScale = new Vector3(x, y, z);
		return go;
	}

	/// <summary>The interface root far from the world, with its orthographic camera that takes touches.</summary>
	public static GameObject UIRoot(out Camera uiCamera)
	{
		GameObject root = Obj("UI Root", null, 1000f, 0f);
		Add<UIRoot>(root).manualHeight = UIHeight;
		root.transform.localScale = Vector3.one * (2f / UIHeight);
		GameObject cam = Obj("UICamera", root);
		uiCamera = Add<Camera>(cam);
		uiCamera.orthographic = true;
		uiCamera.orthographicSize = 1f;
		uiCamera.nearClipPlane = -2f;
		Add<UICamera>(cam);
		return root;
	}

	public static UILabel Label(string name, GameObject parent, string text, float x = 0f, float y = 0f)
	{
		GameObject go = Scaled(Obj(name, parent, x, y), 24f, 24f);
		UILabel label = Add<UILabel>(go);
		label.text = text;
		return label;
	}

	public static UISprite Sprite(string name, GameObject parent, float x = 0f, float y = 0f)
	{
		GameObject go = Obj(name, parent, x, y);
		return Add<UISprite>(go);
	}

	/// <summary>A sprite with a collider and a child label that sends function to target when clicked.</summary>
	public static GameObject Button(string name, GameObject parent, GameObject target, string function, float x = 0f, float y = 0f)
	{
		GameObject go = Scaled(Obj(name, parent, x, y), 200f, 60f);
		Add<UISprite>(go);
		Add<BoxCollider>(go);
		if (target != null)
		{
			UIButtonMessage message = Add<UIButtonMessage>(go);
			message.target = target;
			message.functionName = function;
		}
		Label("Label", go, name).transform.localScale = new Vector3(24f / 200f, 24f / 60f, 1f);
		return go;
	}

	/// <summary>The button also hides and shows objects when it is clicked.</summary>
	public static GameObject HideShow(GameObject button, GameObject[] hide, GameObject[] show)
	{
		HideShowOnClick click = Add<HideShowOnClick>(button);
		click.HideThese = hide;
		click.ShowThese = show;
		return button;
	}

	public static UISlider Slider(string name, GameObject parent, float value, GameObject receiver = null, string function = null)
	{
		GameObject go = Scaled(Obj(name, parent), 400f, 20f);
		Add<UISprite>(go);
		Add<BoxCollider>(go);
		UISlider slider = Add<UISlider>(go);
		slider.sliderValue = value;
		slider.eventReceiver = receiver;
		slider.functionName = function;
		return slider;
	}

	public static UICheckbox Checkbox(string name, GameObject parent, GameObject receiver, string function, bool isChecked = false)
	{
		GameObject go = Scaled(Obj(name, parent), 40f, 40f);
		Add<UISprite>(go);
		Add<BoxCollider>(go);
		UICheckbox box = Add<UICheckbox>(go);
		box.startsChecked = isChecked;
		box.eventReceiver = receiver;
		box.functionName = function;
		return box;
	}

	public static AudioSource Audio(GameObject go, AudioClip clip = null)
	{
		AudioSource source = Add<AudioSource>(go);
		source.playOnAwake = false;
		source.clip = clip;
		return source;
	}

	public static Camera Camera(string name, GameObject parent, float fieldOfView = 60f, string tag = null)
	{
		GameObject go = Obj(name, parent);
		if (tag != null) go.tag = tag;
		Camera cam = Add<Camera>(go);
		cam.fieldOfView = fieldOfView;
		return cam;
	}

	/// <summary>A 3D object that is drawn and that rays hit: a renderer and a unit box collider.</summary>
	public static GameObject Solid(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = Obj(name, parent, x, y, z);
		Add<MeshRenderer>(go);
		Add<BoxCollider>(go);
		return go;
	}

	public static Light Light(string name, GameObject parent, bool on = true)
	{
		Light light = Add<Light>(Obj(name, parent));
		light.enabled = on;
		return light;
	}

	/// <summary>A silent clip, registered as a resource under path.</summary>
	public static AudioClip Clip(string path, float seconds = 2f)
	{
		AudioClip clip = new AudioClip(path, seconds);
		Resources.Add(path, clip);
		return clip;
	}

	/// <summary>A blank texture, registered as a resource under path.</summary>
	public static Texture2D Texture(string path, int width = 256, int height = 256)
	{
		Texture2D tex = new Texture2D(width, height);
		Resources.Add(path, tex);
		return tex;
	}

	/// <summary>A prefab asset: built out of the scene and registered as a resource when a path is given.</summary>
	public static GameObject Prefab(string path, Func<GameObject> build)
	{
		GameObject prefab = Runtime.BuildPrefab(build);
		if (path != null) Resources.Add(path, prefab);
		return prefab;
	}
}
