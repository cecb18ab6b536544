// Stand-in for the engine (UnityEngine): Instantiate's copy. A game object is copied with its
// children and components; what the engine would serialize is copied, and references into the
// copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original)
		{
			// A null original throws a NullReferenceException here, unlike the engine, which
			// throws an ArgumentException saying the object to instantiate is null.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject copy = CopyTree(source.transform, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			foreach (GameObject go in copy.transform.Walk(false).ToArray())
				Runtime.WakeObject(go);
			return map[original];
		}

		static GameObject CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.gameObject.tag;
			copy.layer = source.gameObject.layer;
			if (!source.gameObject.activeSelf) copy.SetActive(false);
			copy.transform.localPosition = source.localPosition;
			copy.transform.localRotation = source.localRotation;
			copy.transform.localScale = source.localScale;
			if (parent != null) copy.transform.SetParent(parent, false);
			map[source.gameObject] = copy;
			map[source] = copy.transform;
			foreach (Component c in source.gameObject.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(made);
				if (c is Behaviour) ((Behaviour)made).SetEnabledRaw(((Behaviour)c).enabled);
				map[c] = made;
			}
			foreach (Transform child in source.children)
				CopyTree(child, copy.transform, map);
			return copy;
		}

		/// <summary>Scripts keep what the engine serializes; the stand-in's own components keep every field.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool own = from.GetType().Assembly == typeof(Cloner).Assembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// Private script fields are skipped even when marked to be serialized, so the
					// copy keeps their constructor values. The engine copies such fields on
					// Instantiate.
					if (!own && (!f.IsPublic || !Serializable(f.FieldType))) continue;
					f.SetValue(to, Copy(f.GetValue(from), map));
				}
		}

		/// <summary>What the engine's serializer gives a script added in the editor: empty strings, arrays and lists, and its serializable classes made.</summary>
		internal static void FillDefaults(object target)
		{
			if (target.GetType().Assembly == typeof(Cloner).Assembly) return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (!f.IsPublic || f.IsNotSerialized || f.IsInitOnly || f.GetValue(target) != null || !Serializable(f.FieldType)) continue;
					if (f.FieldType == typeof(string)) f.SetValue(target, string.Empty);
					else if (f.FieldType.IsArray) f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (!typeof(Object).IsAssignableFrom(f.FieldType) && !f.FieldType.IsValueType)
					{
						object made = Activator.CreateInstance(f.FieldType, true);
						FillDefaults(made);
						f.SetValue(target, made);
					}
				}
		}

		static bool Serializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return true;
			if (type.Namespace == "UnityEngine" && type.IsValueType) return true;
			if (type.IsArray) return Serializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
			return type.GetCustomAttribute<SerializableAttribute>() != null && !typeof(Delegate).IsAssignableFrom(type);
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			Object obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (value is Array)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(Copy(source.GetValue(i), map), i);
				return copy;
			}
			if (value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) copy.Add(Copy(item, map));
				return copy;
			}
			if (value.GetType().GetCustomAttribute<SerializableAttribute>() == null) return value;
			object made = Activator.CreateInstance(value.GetType(), true);
			for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(made, Copy(f.GetValue(value), map));
			return made;
		}

		class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
