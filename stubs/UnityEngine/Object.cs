// Stand-in for the engine (UnityEngine): objects, game objects, components, behaviours and the
// transform hierarchy. The player's frame loop (Runtime) drives the lifecycle that these call into.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		string mName = string.Empty;
		internal bool destroyed;

		/// <summary>
		/// The name and the other members of a destroyed object can still be read in this stub,
		/// unlike the engine, which throws a MissingReferenceException.
		/// </summary>
		public virtual string name { get { return mName; } set { mName = value; } }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (obj != null) Runtime.DestroyLater(obj, t);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Cloner.Clone(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			// Runtime.WakeObject has already run inside Clone when the position and rotation are
			// set here. In the engine, Awake already sees the given position and rotation.
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Components of the type on active objects of the loaded scenes, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Runtime.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			// A non-root target marks its root here without any message, unlike the engine, which
			// logs a warning that DontDestroyOnLoad only works for root objects.
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { return other is Object && this == (Object)other; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool live;
		internal bool keepOnLoad;
		bool mActive = true;
		Transform mTransform;

		/// <summary>
		/// Any string is accepted as a tag and any int as a layer, unlike the engine. The engine
		/// throws for a tag that isn't defined and logs an error for a layer outside 0 to 31.
		/// CompareTag also reports no undefined tag here.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			Attach(mTransform);
			Runtime.Register(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return mActive; } }

		public bool activeInHierarchy
		{
			get { return live && !destroyed && mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (mActive == value) return;
			bool was = activeInHierarchy;
			mActive = value;
			Runtime.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		/// <summary>
		/// Only a whole name matches here, so a path such as "Parent/Child" finds nothing. The
		/// engine's GameObject.Find also accepts such paths.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Runtime.LiveObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Cloner.FillDefaults(c);
			Attach(c);
			Runtime.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject go in transform.Walk(false))
			{
				Component c = go.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			foreach (GameObject go in transform.Walk(includeInactive))
				foreach (Component c in go.components)
					if (c is T && !c.destroyed) found.Add((T)(object)c);
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls every method of that name on the object's behaviours; inactive objects get nothing.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = activeInHierarchy && Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= Messages.Call(c, methodName, value);
			return received;
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in transform.Walk(false).ToArray())
				received |= go.Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag(string tag) { return owner.CompareTag(tag); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }

		public Renderer renderer { get { return owner.renderer; } }
		public Collider collider { get { return owner.collider; } }
		public Camera camera { get { return owner.camera; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (this is MonoBehaviour && owner.activeInHierarchy) Runtime.EnabledChanged((MonoBehaviour)this);
			}
		}

		internal void SetEnabledRaw(bool value) { mEnabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object routine = Messages.Invoke(this, methodName, value);
			return Runtime.StartCoroutine(this, (IEnumerator)routine, methodName);
		}

		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Runtime.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Runtime.AddInvoke(this, methodName, time, repeatRate); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value); }
		}

		/// <summary>Without keeping the world place, the local position, rotation and scale stay as they are.</summary>
		public void SetParent(Transform value, bool worldPositionStays)
		{
			if (worldPositionStays) { SetParent(value); return; }
			bool was = owner.activeInHierarchy;
			if (mParent != null) mParent.children.Remove(this);
			mParent = value;
			if (mParent != null) mParent.children.Add(this);
			Runtime.ActiveChanged(owner, was);
		}

		/// <summary>Keeps the world position, rotation and scale, as the engine does.</summary>
		public void SetParent(Transform value)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = owner.activeInHierarchy;
			if (mParent != null) mParent.children.Remove(this);
			mParent = value;
			if (mParent != null) mParent.children.Add(this);
			position = pos;
			rotation = rot;
			Vector3 p = mParent == null ? Vector3.one : mParent.lossyScale;
			localScale = new Vector3(Div(scale.x, p.x), Div(scale.y, p.y), Div(scale.z, p.z));
			Runtime.ActiveChanged(owner, was);
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>This object and its descendants, depth first; inactive branches are left out unless asked for.</summary>
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !owner.activeInHierarchy) yield break;
			yield return owner;
			foreach (Transform child in children.ToArray())
				foreach (GameObject go in child.Walk(includeInactive))
					yield return go;
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return mParent == null ? local : mParent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
			set { localPosition = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 forward = worldPosition - position;
			if (forward != Vector3.zero) rotation = Quaternion.LookRotation(forward, worldUp);
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion turn = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * turn;
			else rotation = turn * rotation;
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * turn;
			else rotation = turn * rotation;
		}

		/// <summary>The old two-argument form: turns about a world axis through its own position, by an angle in radians.</summary>
		public void RotateAround(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}

		public Vector3 TransformPoint(Vector3 point) { return localToWorldMatrix.MultiplyPoint3x4(point); }
	}
}
