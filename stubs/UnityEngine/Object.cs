// Stand-in for the game engine: the base of every engine object (null once destroyed) and the
// static object functions: Instantiate (whole-hierarchy copy), Destroy, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		private string objectName = string.Empty;
		internal bool destroyed;
		internal bool pendingDestroy;

		public virtual string name { get => objectName; set => objectName = value; }

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public override bool Equals(object other)
		{
			if (other == null)
				return IsNull(this);
			Object o = other as Object;
			return !ReferenceEquals(o, null) && this == o;
		}

		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			Component component = original as Component;
			if (component != null)
				source = component.gameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Cloner.Clone(source, map);
			return component != null ? (Object)map[component] : root;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null)
			{
				t.position = position;
				t.localRotation = rotation;
			}
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
			=> (T)Instantiate((Object)original, position, rotation);

		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
				return;
			obj.pendingDestroy = true;
			Player.DestroyLater(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				Player.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component)
				go = ((Component)target).gameObject;
			if (go == null)
				return;
			if (go.transform.parent != null)
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else
				go.keep = true;
		}

		// Active scene objects only, not those marked for destruction, never templates.
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Player.FindAll(type))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => new List<Object>(Player.FindAll(typeof(T))).ConvertAll(o => (T)o).ToArray();
	}

	// Copies a hierarchy for Instantiate: objects first (new creation order), then the fields of each
	// component, pointing references inside the copied hierarchy at the copies.
	internal static class Cloner
	{
		internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			List<GameObject> created = new List<GameObject>();
			GameObject root = CopyObject(source, null, map, created);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			Player.Register(created);
			Player.Awaken(created);
			return root;
		}

		private static GameObject CopyObject(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<GameObject> created)
		{
			GameObject copy = new GameObject(source.name, true, true);  // a scene object, being built
			copy.tag = source.tag;
			copy.self = source.self;
			RectTransform from = source.rect, to = copy.rect;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			to.sizeDelta = from.sizeDelta;
			if (parent != null)
				to.Attach(parent.rect);
			map[source] = copy;
			map[from] = to;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.go = copy;
				copy.components.Add(d);
				map[c] = d;
			}
			created.Add(copy);
			foreach (Transform child in from.children)
				CopyObject(child.gameObject, copy, map, created);
			return copy;
		}

		// The engine's own classes keep only bookkeeping; every other class's fields are copied.
		internal static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform);
		}

		/// <summary>
		/// Every instance field up to the engine base classes is copied, private non-serialized
		/// ones included, while Unity's Instantiate copies only serialized fields and leaves the
		/// rest at their defaults.
		/// </summary>
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// Other collections (dictionaries, queues ...) are not shared: the copy keeps its own initial value.
		private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(source.GetType()))
			{
				object value = f.GetValue(source);
				if (!(value is IEnumerable) || value is string || value is IList)
					f.SetValue(copy, CopyValue(value, map));
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is UnityEventBase)
				return ((UnityEventBase)value).CloneWith(t =>
				{
					Object mapped;
					return !ReferenceEquals(t, null) && map.TryGetValue(t, out mapped) ? mapped : t;
				});
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			// Any other reference, such as an instance of a plain class, ends up shared by the
			// original and the copy, whereas Unity copies the fields of a serializable class by
			// value.
			return value;
		}
	}
}
