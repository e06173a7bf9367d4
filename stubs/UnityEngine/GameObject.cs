// Stand-in for the game engine: GameObject, a named node with components, a tag and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly RectTransform rect;
		internal bool self = true;   // activeSelf
		internal bool inScene;       // false for templates (Resources.Load)
		internal bool building;      // being built from a view or copied: nothing runs yet
		internal bool keep;          // DontDestroyOnLoad
		internal bool dying;

		public string tag { get; set; } = "Untagged";

		// An active scene root.
		public GameObject(string name) : this(name, true, false)
		{
			Player.Register(new List<GameObject> { this });
		}

		internal GameObject(string name, bool inScene, bool building)
		{
			this.name = name;
			this.inScene = inScene;
			this.building = building;
			rect = new RectTransform();
			rect.go = this;
			components.Add(rect);
		}

		internal bool IsLive => inScene && !building && !destroyed;
		internal bool IsPending => pendingDestroy || dying || (rect.parentT != null && rect.parentT.go.IsPending);
		internal string Path => rect.parentT == null ? name : rect.parentT.go.Path + "/" + name;

		public Transform transform => rect;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && (rect.parentT == null || rect.parentT.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (self == value)
				return;
			bool was = activeInHierarchy;
			self = value;
			Player.HierarchyChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// Awake and OnEnable run at once on an active scene object.
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return rect;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (IsLive && activeInHierarchy && c is Behaviour)
				Player.Activate((Behaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

		// Self first, then the children depth first; active objects only unless includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found, false);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject g, bool includeInactive, List<T> found, bool first)
		{
			if (!includeInactive && !g.activeInHierarchy)
				return;
			foreach (Component c in g.components)
				if (c is T && (found.Count == 0 || !first))
					found.Add((T)(object)c);
			foreach (Transform child in g.rect.children)
				if (found.Count == 0 || !first)
					Collect(child.go, includeInactive, found, first);
		}

		// An active scene object by name, or by path when the name holds '/'.
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Player.Live())
			{
				if (name.IndexOf('/') < 0 ? g.name == name
					: name.StartsWith("/") ? g.Path == name.Substring(1) : g.Path == name || g.Path.EndsWith("/" + name))
					return g;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Player.Live())
				if (g.tag == tag)
					return g;
			return null;
		}
	}
}
