// The player's typed commands: each acting command runs the frames that carry it out.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Vuforia;

/// <summary>
/// Maps each command word to an action on the Player or on the engine's input and state, then runs
/// enough frames for the game's scripts to react before Player.Run prints the changes.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Printed by help and appended to the message for an unknown command or a missing argument, so
	/// a mistyped line shows the full syntax.
	/// </summary>
	public const string Help =
		"wait SECONDS | frames N | click NAME | tap NAME | tap X Y | drag X1 Y1 X2 Y2 [SECONDS] | pinch DELTA [X Y] | " +
		"swipe left|right|up|down | slide NAME VALUE | key Escape|Q|W | track SHEET | lose SHEET | aim NAME | gyro X Y Z W | " +
		"network on|off | screen WIDTH HEIGHT | show [NAME] | prefs | load SCENE | help | quit";

	/// <summary>
	/// w[0] is the command word; Player.Run never calls this with an empty array. The method
	/// returns false only for quit. Bad input does not return a value: it throws CommandError,
	/// which Player.Run prints before carrying on.
	/// </summary>
	public static bool Run(Player p, string[] w)
	{
		switch (w[0])
		{
			case "quit": return false;
			case "help": p.Print(Help); break;
			case "wait": p.Wait(Number(w, 1)); break;
			case "frames": p.Frames((int)Number(w, 1)); break;
			case "click": Click(p, p.Find(Arg(w, 1))); break;
			case "tap": Tap(p, w); break;
			// Without a fifth word the drag lasts 0.5 seconds, which Drag turns into 15 moving
			// frames.
			case "drag": Drag(p, new Vector2(Number(w, 1), Number(w, 2)), new Vector2(Number(w, 3), Number(w, 4)), w.Length > 5 ? Number(w, 5) : 0.5f); break;
			// The screen centre is used unless both X and Y follow the delta; w.Length > 3 means
			// words 2 and 3 are both present.
			case "pinch": Pinch(p, Number(w, 1), w.Length > 3 ? new Vector2(Number(w, 2), Number(w, 3)) : new Vector2(Screen.width / 2, Screen.height / 2)); break;
			case "swipe": Swipe(p, Arg(w, 1)); break;
			case "slide": Slide(p, p.Find(Arg(w, 1)), Number(w, 2)); break;
			// Key matches the name without regard to case, so "escape" gives KeyCode.Escape.
			case "key": Input.PressKey(Key(Arg(w, 1))); p.Frames(1); break;
			case "track": Sheet(p, Arg(w, 1)).SetStatus(TrackableBehaviour.Status.TRACKED); p.Frames(1); break;
			case "lose": Sheet(p, Arg(w, 1)).SetStatus(TrackableBehaviour.Status.NOT_FOUND); p.Frames(1); break;
			case "aim": Aim(p, p.Find(Arg(w, 1))); break;
			case "gyro": Input.gyro.attitude = new Quaternion(Number(w, 1), Number(w, 2), Number(w, 3), Number(w, 4)); p.Frames(1); break;
			// Only the word "off" cuts the network; any other word restores local-network
			// reachability.
			case "network": Application.internetReachability = Arg(w, 1) == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; p.Frames(1); break;
			case "screen": Screen.width = (int)Number(w, 1); Screen.height = (int)Number(w, 2); p.Frames(1); break;
			// With no name, null reaches Player.Show, which then walks every active root.
			case "show": p.Show(w.Length > 1 ? p.Find(w[1]) : null); break;
			// Entries are sorted by key, so two runs print the same prefs in the same order.
			case "prefs": foreach (var kv in PlayerPrefs.Entries.OrderBy(kv => kv.Key)) p.Print(kv.Key + " = " + kv.Value); break;
			// Two frames are run after the load, and Player.Frames announces the new scene if it
			// loaded during them.
			case "load": Application.LoadLevel(Arg(w, 1)); p.Frames(2); break;
			default: throw new CommandError("Unknown command " + w[0] + ". " + Help);
		}
		return true;
	}

	static string Arg(string[] w, int i)
	{
		// Every argument read goes through here, so a short line names the command that is missing
		// a word.
		if (i >= w.Length) throw new CommandError("Missing argument for " + w[0] + ". " + Help);
		return w[i];
	}

	static float Number(string[] w, int i)
	{
		float f;
		// The invariant culture makes "0.5" parse the same under any locale; NumberStyles.Float
		// also accepts a sign and an exponent, such as "-1e2".
		if (!float.TryParse(Arg(w, i), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new CommandError("Not a number: " + w[i]);
		return f;
	}

	static KeyCode Key(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, true, out key)) throw new CommandError("Unknown key " + name);
		return key;
	}

	/// <summary>As the UI kit's camera does: OnClick reaches an active object whose collider, if any, is enabled.</summary>
	static void Click(Player p, GameObject go)
	{
		// These checks mirror the summary's rule, so a click that the real UI camera would not
		// deliver fails loudly here instead.
		if (!go.activeInHierarchy) throw new CommandError(Player.Path(go) + " is not shown");
		if (go.GetComponent<Collider>() != null && !go.GetComponent<Collider>().enabled) throw new CommandError(Player.Path(go) + " does not take clicks now");
		// DontRequireReceiver keeps an object without any OnClick handler from raising an error.
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		p.Frames(1);
	}

	static void Tap(Player p, string[] w)
	{
		// Three or more words are read as "tap X Y"; otherwise the single word names an object,
		// and its on-screen point is used.
		Vector2 at = w.Length > 2 ? new Vector2(Number(w, 1), Number(w, 2)) : ScreenPoint(p.Find(Arg(w, 1)));
		// Began and Ended each get their own frame, so scripts that poll touches see both phases.
		Touch(at, TouchPhase.Began);
		p.Frames(1);
		Touch(at, TouchPhase.Ended);
		p.Frames(1);
	}

	/// <summary>Where an object shows on screen: through the UI camera for the interface, else the main camera, else a camera it is in front of.</summary>
	static Vector2 ScreenPoint(GameObject go)
	{
		bool ui = false;
		// The whole ancestor chain is checked, so any object anywhere under a UIRoot counts as
		// interface.
		for (Transform t = go.transform; t != null; t = t.parent) ui |= t.GetComponent<UIRoot>() != null;
		// ?? binds tighter than ?:, so the fallbacks apply only outside the UI. The last fallback
		// is the first enabled camera for which the object has positive depth, that is, lies in
		// front of it.
		Camera cam = ui ? UICamera.mainCamera : Camera.main ?? ((Camera[])UnityEngine.Object.FindObjectsOfType(typeof(Camera))).FirstOrDefault(c => c.enabled && c.WorldToScreenPoint(go.transform.position).z > 0);
		if (cam == null) throw new CommandError("No camera shows " + go.name);
		Vector3 s = cam.WorldToScreenPoint(go.transform.position);
		return new Vector2(s.x, s.y);
	}

	static void Touch(Vector2 at, TouchPhase phase, int finger = 0)
	{
		Input.SetTouches(new UnityEngine.Touch { fingerId = finger, position = at, phase = phase });
	}

	static void Drag(Player p, Vector2 from, Vector2 to, float seconds)
	{
		// A duration of 0.5 s at 1/30 s per frame gives 15 steps; any duration shorter than 2
		// frames still gives 2 steps. The whole drag takes steps + 2 frames.
		int steps = Math.Max(2, Mathf.RoundToInt(seconds / Player.FrameTime));
		Touch(from, TouchPhase.Began);
		p.Frames(1);
		for (int i = 1; i <= steps; i++)
		{
			// i / steps reaches 1 on the last step, so the final Moved touch already sits at the
			// end point.
			Touch(Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved);
			p.Frames(1);
		}
		Touch(to, TouchPhase.Ended);
		p.Frames(1);
	}

	static void Swipe(Player p, string direction)
	{
		Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
		// Any word other than left, right or up swipes down.
		Vector2 way = direction == "left" ? new Vector2(-1, 0) : direction == "right" ? new Vector2(1, 0) : direction == "up" ? new Vector2(0, 1) : new Vector2(0, -1);
		// The stroke is 200 pixels through the centre over 0.2 s, which gives 6 moving steps.
		Drag(p, centre - way * 100f, centre + way * 100f, 0.2f);
	}

	/// <summary>Two fingers about a point, spreading (or closing, ending 100 pixels apart) by delta pixels over half a second.</summary>
	static void Pinch(Player p, float delta, Vector2 at)
	{
		const int steps = 15;
		for (int i = 0; i <= steps + 1; i++)
		{
			// half is half the gap between the fingers. For delta 40 it grows from 50 to 70, so
			// the fingers move from 100 to 140 apart. For delta -60 it starts at 80 and shrinks to
			// 50, so they move from 160 to 100 apart.
			float half = 50f + Mathf.Max(0f, -delta) * 0.5f + delta * 0.5f * Mathf.Min(i, steps) / steps;
			// The loop runs steps + 2 = 17 frames. The last pass, i = 16, is clamped to the final
			// spacing and ends both touches there.
			TouchPhase phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
			Input.SetTouches(
				new UnityEngine.Touch { fingerId = 0, position = at - new Vector2(half, 0), phase = phase },
				new UnityEngine.Touch { fingerId = 1, position = at + new Vector2(half, 0), phase = phase });
			p.Frames(1);
		}
	}

	static void Slide(Player p, GameObject go, float value)
	{
		UISlider slider = go.GetComponent<UISlider>();
		if (slider == null) throw new CommandError(go.name + " is not a slider");
		// The value is written as given; nothing here limits it to a range.
		slider.sliderValue = value;
		p.Frames(1);
	}

	static TrackableBehaviour Sheet(Player p, string name)
	{
		// Find throws if the name matches nothing, so only a found object without a
		// TrackableBehaviour reaches the next check.
		TrackableBehaviour sheet = p.Find(name).GetComponent<TrackableBehaviour>();
		if (sheet == null) throw new CommandError(name + " is not a printed sheet");
		return sheet;
	}

	/// <summary>The phone's camera turns to look at the object.</summary>
	static void Aim(Player p, GameObject target)
	{
		Camera cam = Camera.main;
		if (cam == null) throw new CommandError("No main camera to aim");
		// Only the main camera's rotation changes; its position stays where it is.
		cam.transform.LookAt(target.transform.position);
		p.Frames(1);
	}
}
