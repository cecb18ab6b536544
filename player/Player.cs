// The player: does the engine's part for the game's scripts. It registers the scenes built in
// code, runs the frame loop at 30 frames a second, turns typed commands into touches, keys,
// tracked sheets and the gyro, and prints what a user would see change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Vuforia;

public class Player
{
	public const float FrameTime = 1f / 30f;

	readonly Action<string> print;
	Dictionary<GameObject, string> shown = new Dictionary<GameObject, string>();

	public Player(Action<string> print)
	{
		this.print = print;
	}

	/// <summary>A fresh engine with every scene and asset registered, the data kept under dataPath.</summary>
	public void Setup(string dataPath, bool android)
	{
		Runtime.Reset();
		UnityEngine.Random.InitState(1);
		Application.persistentDataPath = dataPath;
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.logMessageReceived += Log;
		Runtime.output = line => print(Stamp() + line);
		Runtime.inputUpdate += FingerGestures.Step;
		Runtime.sceneUnloading += () => PrintChanges();
		FingerGestures.ResetAll();
		FingerGestures.RemoveListeners();
		Prime31.FacebookAndroid.Reset();
		Scenes.Register();
	}

	public void Start(string scene)
	{
		if (scene == null) scene = Runtime.SceneName(0);
		Runtime.LoadScene(scene);
		print("== Scene " + Application.loadedLevelName + " ==");
		Remember();
		Frames(1);
		PrintChanges();
	}

	static string Stamp() { return Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s "; }

	void Log(string condition, string stackTrace, LogType type)
	{
		string kind = type == LogType.Log ? "log" : type == LogType.Warning ? "warning" : "error";
		string where = stackTrace.Split('\n').FirstOrDefault(l => l.Contains(" in ") && !l.Contains("/stubs/")) ?? string.Empty;
		print(Stamp() + kind + ": " + condition + (where.Length > 0 ? "  [" + where.Trim() + "]" : string.Empty));
	}

	/// <summary>Runs frames; a scene that loads on the way (the same one again too) is announced.</summary>
	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			int loaded = Runtime.scenesLoaded;
			Runtime.Frame(FrameTime);
			if (Runtime.scenesLoaded != loaded)
			{
				print(Stamp() + "== Scene " + Application.loadedLevelName + " ==");
				Remember();
			}
		}
	}

	public void Wait(float seconds) { Frames(Math.Max(1, Mathf.RoundToInt(seconds / FrameTime))); }

	/// <summary>Runs one command line; false when it asks to quit.</summary>
	public bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try
		{
			if (!Commands.Run(this, w)) return false;
		}
		catch (CommandError e)
		{
			print(e.Message);
		}
		PrintChanges();
		return true;
	}

	/// <summary>Finds an active object by name or by the end of its path ("Parent/Name"), else an inactive one.</summary>
	public GameObject Find(string name)
	{
		GameObject[] all = Live();
		GameObject found = all.FirstOrDefault(g => g.activeInHierarchy && PathEndsWith(g, name)) ?? all.FirstOrDefault(g => PathEndsWith(g, name));
		if (found == null) throw new CommandError("No object named " + name);
		return found;
	}

	static bool PathEndsWith(GameObject go, string name)
	{
		string path = Path(go);
		return path == name || path.EndsWith("/" + name);
	}

	static GameObject[] Live() { return Runtime.LiveObjects(); }

	static IEnumerable<GameObject> Roots() { return Live().Where(g => g.transform.parent == null); }

	public static string Path(GameObject go)
	{
		return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>The shortest end of the object's path that names it alone.</summary>
	static string ShortName(GameObject go, GameObject[] all)
	{
		string[] parts = Path(go).Split('/');
		for (int n = 1; n < parts.Length; n++)
		{
			string tail = string.Join("/", parts.Skip(parts.Length - n));
			if (all.Count(g => PathEndsWith(g, tail)) == 1) return tail;
		}
		return Path(go);
	}

	/// <summary>What a user sees of an object: active or not, and its label, slider or checkbox.</summary>
	static string Seen(GameObject go)
	{
		if (!go.activeInHierarchy) return null;
		string seen = "on";
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && label.enabled) seen += " \"" + label.text.Replace("\n", "\\n") + "\"";
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) seen += " = " + slider.sliderValue.ToString("0.00", CultureInfo.InvariantCulture);
		UICheckbox box = go.GetComponent<UICheckbox>();
		if (box != null) seen += box.isChecked ? " [x]" : " [ ]";
		return seen;
	}

	void Remember()
	{
		shown = new Dictionary<GameObject, string>();
		foreach (GameObject go in Live()) shown[go] = Seen(go);
	}

	/// <summary>Prints what changed since the last print: shown and hidden objects (the topmost of a branch), texts and values.</summary>
	public void PrintChanges()
	{
		GameObject[] all = Live();
		Dictionary<GameObject, string> now = new Dictionary<GameObject, string>();
		foreach (GameObject go in all) now[go] = Seen(go);
		foreach (GameObject go in all)
		{
			string before, after = now[go];
			shown.TryGetValue(go, out before);
			if (before == after) continue;
			bool parentChanged = go.transform.parent != null && ActiveChanged(go.transform.parent.gameObject, now);
			if (after == null) { if (!parentChanged) print("- " + ShortName(go, all)); continue; }
			if (before == null && parentChanged && (after == "on" || Caption(go))) continue;
			print((before == null ? "+ " : "  ") + ShortName(go, all) + (after == "on" ? string.Empty : after.Substring(2)));
		}
		foreach (GameObject gone in shown.Keys.Where(g => !now.ContainsKey(g) && shown[g] != null))
			if ((object)gone.transform.parent == null || now.ContainsKey(gone.transform.parent.gameObject)) print("- " + gone.name);
		shown = now;
	}

	/// <summary>A button's caption (its child "Label") shows with its button; only a change of its text is news.</summary>
	static bool Caption(GameObject go)
	{
		return go.name == "Label" && go.transform.parent.GetComponent<Collider>() != null;
	}

	bool ActiveChanged(GameObject go, Dictionary<GameObject, string> now)
	{
		string before, after;
		shown.TryGetValue(go, out before);
		now.TryGetValue(go, out after);
		return (before == null) != (after == null);
	}

	/// <summary>The active objects under root (or every root), one a line, with their visible state.</summary>
	public void Show(GameObject root)
	{
		IEnumerable<GameObject> tops = root != null ? new[] { root } : Roots().Where(r => r.activeInHierarchy);
		foreach (GameObject top in tops) ShowTree(top, 0);
	}

	void ShowTree(GameObject go, int depth)
	{
		if (!go.activeInHierarchy) return;
		print(new string(' ', depth * 2) + go.name + Describe.State(go));
		foreach (Transform child in go.transform) ShowTree(child.gameObject, depth + 1);
	}

	public void Print(string line) { print(line); }
}

public class CommandError : Exception
{
	public CommandError(string message) : base(message) { }
}
