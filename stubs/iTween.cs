// Replacement for the tween library: each MoveTo, ScaleTo or ValueTo adds a tween component to its
// object that runs over simulated time, sets the final value exactly and then removes itself.
// Arguments come as a table of key/value pairs with case-insensitive keys.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Scale, Value }

	Kind kind;
	float time = 1f;
	string easeType = "easeoutexpo";
	bool isLocal;
	bool setX, setY, setZ;
	Vector3 start, end;
	float fromValue, toValue;
	string onUpdate;
	float elapsed;

	/// <summary>A table from key/value pairs: Hash("x", 93, "time", 0.5f).</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	/// <summary>Keys: position or x, y, z; time; islocal; easetype.</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	/// <summary>Keys: scale or x, y, z; time; easetype.</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	/// <summary>Keys: from, to, onupdate (the target's method that gets each value), time, easetype.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	/// <summary>Stops every tween on the object where it is.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Halt();
	}

	/// <summary>A new tween replaces the object's running tween of the same kind.</summary>
	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind) old.Halt();
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.Read(Lower(args));
	}

	static Hashtable Lower(Hashtable args)
	{
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry e in args) lower[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return lower;
	}

	void Read(Hashtable args)
	{
		if (args.Contains("time")) time = Convert.ToSingle(args["time"]);
		if (args.Contains("easetype")) easeType = args["easetype"].ToString().ToLowerInvariant();
		if (args.Contains("islocal")) isLocal = Convert.ToBoolean(args["islocal"]);
		if (args.Contains("from")) fromValue = Convert.ToSingle(args["from"]);
		if (args.Contains("to")) toValue = Convert.ToSingle(args["to"]);
		if (args.Contains("onupdate")) onUpdate = (string)args["onupdate"];
		string whole = kind == Kind.Scale ? "scale" : "position";
		if (args.Contains(whole))
		{
			end = (Vector3)args[whole];
			setX = setY = setZ = true;
		}
		if (args.Contains("x")) { end.x = Convert.ToSingle(args["x"]); setX = true; }
		if (args.Contains("y")) { end.y = Convert.ToSingle(args["y"]); setY = true; }
		if (args.Contains("z")) { end.z = Convert.ToSingle(args["z"]); setZ = true; }
	}

	/// <summary>The tween starts from where the object is when it begins to run; unset axes stay.</summary>
	void Start()
	{
		start = Current();
		end = new Vector3(setX ? end.x : start.x, setY ? end.y : start.y, setZ ? end.z : start.z);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(t >= 1f ? 1f : Ease(t));
		if (t >= 1f) Halt();
	}

	void Halt()
	{
		enabled = false;
		Destroy(this);
	}

	Vector3 Current()
	{
		if (kind == Kind.Scale) return transform.localScale;
		return isLocal ? transform.localPosition : transform.position;
	}

	/// <summary>f is the eased fraction; 1 sets the final value exactly.</summary>
	void Apply(float f)
	{
		if (kind == Kind.Value)
		{
			float value = f >= 1f ? toValue : fromValue + (toValue - fromValue) * f;
			gameObject.SendMessage(onUpdate, value, SendMessageOptions.DontRequireReceiver);
			return;
		}
		Vector3 v = f >= 1f ? end : start + (end - start) * f;
		if (kind == Kind.Scale) transform.localScale = v;
		else if (isLocal) transform.localPosition = v;
		else transform.position = v;
	}

	float Ease(float t)
	{
		switch (easeType)
		{
			case "linear": return t;
			case "easeinquart": return t * t * t * t;
			case "easeoutbounce": return Bounce(t);
			default: return 1f - (float)Math.Pow(2, -10 * t);
		}
	}

	static float Bounce(float t)
	{
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d) return k * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}
}
