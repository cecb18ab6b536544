// Stand-in for the engine (UnityEngine): the frame loop that the player drives. It builds scenes,
// calls the behaviours' lifecycle methods, runs coroutines, Invoke and deferred Destroy, and
// keeps simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public Coroutine handle;
			public object wait;
			public int frame;
			public float time;
			public bool endPhase;
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float rate;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly List<Action> nextFrame = new List<Action>();
		static bool building, buildingPrefab, endPhase;
		static int pendingScene = -1;
		static int sceneCount;

		/// <summary>How many scenes have loaded since the start: the player tells a reload by it.</summary>
		public static int scenesLoaded { get { return sceneCount; } }

		/// <summary>How long an asynchronous scene load takes, in simulated seconds.</summary>
		const float sceneLoadSeconds = 0.5f;

		/// <summary>Runs at the start of each frame, before Start and Update: input handling hooks in here.</summary>
		public static event Action inputUpdate;

		/// <summary>Runs just before a scene's objects are destroyed by a load.</summary>
		public static event Action sceneUnloading;

		/// <summary>Where stand-ins say what they do instead of rendering or playing it.</summary>
		public static Action<string> output = Console.WriteLine;

		public static void Say(string line) { output(line); }

		/// <summary>Runs an answer at the start of the next frame, as a phone service answers later.</summary>
		public static void NextFrame(Action answer) { nextFrame.Add(answer); }

		/// <summary>Forgets every object, scene and pending call, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.destroyed) DestroyNow(go);
			objects.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			scenes.Clear();
			loads.Clear();
			nextFrame.Clear();
			pendingScene = -1;
			inputUpdate = null;
			sceneUnloading = null;
			Time.Reset();
			Input.Reset();
			Resources.Clear();
			PlayerPrefs.Reload();
			Application.ClearLogHandlers();
			Application.loadedLevelName = string.Empty;
		}

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		public static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }

		public static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		/// <summary>Objects made inside build are a prefab asset: kept out of the scene until instantiated.</summary>
		public static GameObject BuildPrefab(Func<GameObject> build)
		{
			bool was = buildingPrefab;
			buildingPrefab = true;
			try { return build(); }
			finally { buildingPrefab = was; }
		}

		internal static void Register(GameObject go)
		{
			if (buildingPrefab) return;
			go.live = true;
			objects.Add(go);
		}

		/// <summary>Every object of the loaded scenes, active or not, in the order they were made.</summary>
		public static GameObject[] LiveObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

		/// <summary>Loads a scene at once, as the engine does for the first scene.</summary>
		public static void LoadScene(string name)
		{
			int index = SceneIndex(name);
			if (index < 0) throw new ArgumentException("No scene named " + name);
			Load(index);
		}

		static bool Known(int index)
		{
			if (SceneName(index) != null) return true;
			Debug.LogError("Level " + index + " couldn't be loaded because it is not in the build settings");
			return false;
		}

		internal static void RequestLoad(int index)
		{
			if (Known(index)) pendingScene = index;
		}

		internal static AsyncOperation RequestLoadAsync(int index)
		{
			AsyncOperation op = new AsyncOperation();
			if (!Known(index)) return op;
			op.scene = index;
			loads.Add(op);
			return op;
		}

		static void Load(int index)
		{
			if (sceneUnloading != null) sceneUnloading();
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed)
					DestroyNow(go);
			loads.Clear();
			int first = objects.Count;
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			Application.loadedLevelName = scenes[index].Key;
			Time.levelLoaded = Time.time;
			foreach (GameObject go in objects.Skip(first).ToArray())
				if (go.activeInHierarchy) WakeObject(go);
			// What an Awake destroyed goes before the scene's first Start and Update.
			RunDestroys();
			sceneCount++;
		}

		/// <summary>Awake and OnEnable for the object's behaviours, and its sounds that play on awake.</summary>
		internal static void WakeObject(GameObject go)
		{
			if (building) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour) Wake((MonoBehaviour)c);
				AudioSource a = c as AudioSource;
				if (a != null && a.playOnAwake && a.enabled && a.clip != null && !a.isPlaying) a.Play();
			}
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
			{
				mb.onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void ComponentAdded(Component c)
		{
			if (!building && c is MonoBehaviour && c.gameObject.activeInHierarchy) Wake((MonoBehaviour)c);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (building || !mb.gameObject.live) return;
			if (mb.enabled) Wake(mb);
			else Disable(mb);
		}

		/// <summary>Calls Awake and OnEnable on what became active, OnDisable on what went inactive.</summary>
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (building || !go.live || go.activeInHierarchy == wasActive) return;
			if (go.activeInHierarchy)
			{
				foreach (GameObject child in go.transform.Walk(false).ToArray())
					if (child.activeInHierarchy) WakeObject(child);
				return;
			}
			foreach (GameObject child in Branch(go.transform).ToArray())
				foreach (Component c in child.components.ToArray())
					if (c is MonoBehaviour)
					{
						Disable((MonoBehaviour)c);
						StopCoroutines((MonoBehaviour)c, null);
					}
		}

		/// <summary>The object and the descendants that are active in themselves.</summary>
		static IEnumerable<GameObject> Branch(Transform t)
		{
			yield return t.gameObject;
			foreach (Transform child in t.children.ToArray())
				if (child.gameObject.activeSelf)
					foreach (GameObject go in Branch(child)) yield return go;
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) yield return (MonoBehaviour)c;
		}

		static bool StillRunning(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		/// <summary>One frame: input, Start, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy, scene load.</summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			AdvanceLoads(deltaTime);
			foreach (Action answer in nextFrame.ToArray())
			{
				nextFrame.Remove(answer);
				try { answer(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			if (inputUpdate != null)
			{
				try { inputUpdate(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			// Unlike Unity, which also sends FixedUpdate, OnGUI and OnApplicationQuit, this loop
			// sends only Start, Update and LateUpdate each frame, besides the Awake, OnEnable,
			// OnDisable and OnDestroy calls made on waking, disabling and destroying.
			foreach (MonoBehaviour mb in Running().ToArray())
				if (!mb.started && StillRunning(mb))
				{
					mb.started = true;
					object result = Call(mb, "Start");
					if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
				}
			foreach (MonoBehaviour mb in Running().ToArray())
				if (mb.started && StillRunning(mb)) Call(mb, "Update");
			RunRoutines(false);
			RunInvokes();
			foreach (MonoBehaviour mb in Running().ToArray())
				if (mb.started && StillRunning(mb)) Call(mb, "LateUpdate");
			RunRoutines(true);
			RunDestroys();
			Input.EndFrame();
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				Load(index);
			}
		}

		static void AdvanceLoads(float deltaTime)
		{
			foreach (AsyncOperation op in loads.ToArray())
			{
				op.elapsed += deltaTime;
				op.progress = Mathf.Min(0.9f, 0.9f * op.elapsed / sceneLoadSeconds);
				if (op.elapsed < sceneLoadSeconds) continue;
				op.progress = 1f;
				op.isDone = true;
				loads.Remove(op);
				pendingScene = op.scene;
			}
		}

		static object Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = Messages.Find(mb.GetType(), method, 0);
			return m == null ? null : Messages.Run(mb, m, new object[0]);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body, string name)
		{
			Coroutine handle = new Coroutine();
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				handle.done = true;
				return handle;
			}
			Routine r = new Routine { owner = owner, name = name, body = body, handle = handle };
			routines.Add(r);
			Step(r);
			return handle;
		}

		static void Step(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || r.handle.done) { Finish(r); return; }
			r.wait = r.body.Current;
			r.frame = Time.frameCount;
			r.time = Time.time;
			r.endPhase = endPhase;
		}

		static void Finish(Routine r)
		{
			r.handle.done = true;
			routines.Remove(r);
		}

		static bool Ready(Routine r)
		{
			object w = r.wait;
			if (w is WaitForEndOfFrame) return endPhase && (r.frame < Time.frameCount || !r.endPhase);
			if (endPhase) return false;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			if (r.frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= r.time + ((WaitForSeconds)w).seconds;
			return true;
		}

		static void RunRoutines(bool atEndOfFrame)
		{
			endPhase = atEndOfFrame;
			foreach (Routine r in routines.ToArray())
				if (!r.handle.done && Ready(r)) Step(r);
			endPhase = false;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Routine r in routines.ToArray())
				if (r.owner == (object)owner && (name == null || r.name == name)) Finish(r);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner) { invokes.RemoveAll(i => i.owner == (object)owner); }

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.due) continue;
				if (i.rate < 0) invokes.Remove(i);
				else i.due += Mathf.Max(i.rate, 0.0001f);
				Messages.Call(i.owner, i.method, null);
			}
		}

		internal static void DestroyLater(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
			{
				if (d.Value > Time.time) continue;
				doomed.Remove(d);
				if (d.Key.destroyed) continue;
				if (d.Key is GameObject) DestroyNow((GameObject)d.Key);
				else DestroyComponent((Component)d.Key);
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.activeInHierarchy)
				foreach (GameObject child in go.transform.Walk(false).ToArray())
					foreach (Component c in child.components.ToArray())
						if (c is MonoBehaviour) Disable((MonoBehaviour)c);
			foreach (GameObject child in go.transform.Walk(true).ToArray())
			{
				foreach (Component c in child.components.ToArray())
					DestroyComponent(c);
				child.destroyed = true;
				objects.Remove(child);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Disable(mb);
				StopCoroutines(mb, null);
				CancelInvokes(mb);
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}
	}

	/// <summary>Finds and calls a behaviour's methods by name, as the engine's messages do.</summary>
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>The most derived method of that name and parameter count; -1 takes any count up to one.</summary>
		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && (parameters < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == parameters));
			cache[key] = found;
			return found;
		}

		internal static object Run(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Calls a method with one fitting parameter or none; false when there is none to call.</summary>
		internal static bool Call(Component target, string name, object value)
		{
			MethodInfo one = Find(target.GetType(), name, 1);
			if (one != null && value != null && one.GetParameters()[0].ParameterType.IsInstanceOfType(value))
			{
				Run(target, one, new object[] { value });
				return true;
			}
			MethodInfo none = Find(target.GetType(), name, 0);
			if (none != null)
			{
				Run(target, none, new object[0]);
				return true;
			}
			if (one != null) Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": it takes a parameter of another type");
			return false;
		}

		internal static object Invoke(Component target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, value == null ? 0 : 1);
			if (m == null) m = Find(target.GetType(), name, -1);
			if (m == null) throw new MissingMethodException(target.GetType().Name, name);
			return m.Invoke(target, m.GetParameters().Length == 0 ? new object[0] : new object[] { value });
		}
	}

	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal int scene = -1;
		internal float elapsed;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
