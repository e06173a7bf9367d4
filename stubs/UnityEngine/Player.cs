// Stand-in for the game engine: the player loop. Player.Frame runs one frame (posted work, Start,
// Update, Invoke, coroutines, deferred Destroy, scene load); it also keeps the scene's objects.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Player
	{
		private sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
			internal long seq;
		}

		public static readonly PlayerContext Context = new PlayerContext();
		// Exceptions thrown by game code that the loop caught and logged (as the engine does).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Invocation> invokes = new List<Invocation>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static int pendingLoad = -1;
		private static long invokeSeq;

		// The live scene root objects, in creation order.
		public static IReadOnlyList<GameObject> Roots => objects.FindAll(g => g.rect.parentT == null && !g.IsPending);

		/// <summary>
		/// Only Start and Update are called here; FixedUpdate, LateUpdate and OnGUI, which Unity
		/// also calls as part of its frame, never run.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			SynchronizationContext.SetSynchronizationContext(Context);
			Time.frameCount++;
			Time.deltaTime = deltaTime;
			Time.now += deltaTime;
			Context.Drain();
			foreach (Behaviour b in Behaviours())
				if (!b.started && CanRun(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			foreach (Behaviour b in Behaviours())
				if (b.started && CanRun(b))
					Call(b, "Update");
			RunInvokes();
			RunCoroutines();
			while (toDestroy.Count > 0)
			{
				Object[] batch = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in batch)
					DestroyNow(o);
			}
			if (pendingLoad >= 0)
				LoadScene();
		}

		public static void Reset()
		{
			foreach (GameObject g in objects)
				MarkDestroyed(g);
			objects.Clear();
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			invokes.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			Exceptions.Clear();
			Context.Clear();
			Resources.Clear();
			pendingLoad = -1;
			PlayerPrefs.DeleteAll();
			Time.now = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Application.loadedLevel = -1;
			Input.location.Reset();
			SynchronizationContext.SetSynchronizationContext(Context);
		}

		internal static void Register(List<GameObject> created)
		{
			foreach (GameObject g in created)
			{
				g.building = false;
				if (g.inScene)
					objects.Add(g);
			}
		}

		// Active scene objects not marked for destruction, in creation order.
		internal static IEnumerable<GameObject> Live()
		{
			foreach (GameObject g in objects)
				if (!g.destroyed && g.activeInHierarchy && !g.IsPending)
					yield return g;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject g in Live())
			{
				if (type.IsInstanceOfType(g))
					yield return g;
				foreach (Component c in g.components)
					if (type.IsInstanceOfType(c) && !c.pendingDestroy)
						yield return c;
			}
		}

		private static List<Behaviour> Behaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject g in objects)
				foreach (Component c in g.components)
					if (c is Behaviour)
						list.Add((Behaviour)c);
			return list;
		}

		private static bool CanRun(Behaviour b) => b.onEnabled && !b.destroyed && !b.pendingDestroy && !b.go.IsPending;

		// ---- lifecycle ----

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
			methods[key] = found;
			return found;
		}

		internal static void Call(Object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m != null)
				Run(() => m.Invoke(target, null));
		}

		internal static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		// Awake (once) then OnEnable, as a component becomes active.
		internal static void Activate(Behaviour b)
		{
			if (b.destroyed)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			if (!b.onEnabled && !b.destroyed && b.go.activeInHierarchy)
			{
				b.onEnabled = true;
				Call(b, "OnEnable");
			}
		}

		// After a scene or a copy is built: object by object in creation order.
		internal static void Awaken(List<GameObject> created)
		{
			foreach (GameObject g in created)
				if (g.IsLive && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is Behaviour)
							Activate((Behaviour)c);
		}

		internal static void HierarchyChanged(GameObject g, bool was)
		{
			if (!g.IsLive)
				return;
			bool now = g.activeInHierarchy;
			if (!was && now)
				ActivateTree(g);
			else if (was && !now)
				DeactivateTree(g, true);
		}

		private static void ActivateTree(GameObject g)
		{
			if (!g.activeInHierarchy || g.destroyed)
				return;
			foreach (Component c in g.components.ToArray())
				if (c is Behaviour)
					Activate((Behaviour)c);
			foreach (Transform child in g.rect.children.ToArray())
				ActivateTree(child.go);
		}

		private static void DeactivateTree(GameObject g, bool top)
		{
			if (!top && !g.self)
				return;
			foreach (Component c in g.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.onEnabled)
				{
					b.onEnabled = false;
					StopCoroutines(b as MonoBehaviour);
					Call(b, "OnDisable");
				}
			}
			foreach (Transform child in g.rect.children.ToArray())
				DeactivateTree(child.go, false);
		}

		// ---- destruction ----

		internal static void DestroyLater(Object o)
		{
			if (!toDestroy.Exists(x => ReferenceEquals(x, o)))
				toDestroy.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			if (o is GameObject)
				DestroyObject((GameObject)o);
			else if (o is Transform)
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
			else if (o is Component)
			{
				Component c = (Component)o;
				Behaviour b = c as Behaviour;
				if (b != null && c.Live)
				{
					if (b.onEnabled)
					{
						b.onEnabled = false;
						Call(b, "OnDisable");
					}
					if (b.awoken)
						Call(b, "OnDestroy");
				}
				if (c.go != null)
					c.go.components.Remove(c);
				c.destroyed = true;
			}
			else
				o.destroyed = true;
		}

		private static void DestroyObject(GameObject g)
		{
			if (g.dying)
				return;
			List<GameObject> tree = new List<GameObject>();
			Collect(g, tree);
			if (g.IsLive)
			{
				foreach (GameObject o in tree)
					foreach (Component c in o.components.ToArray())
					{
						Behaviour b = c as Behaviour;
						if (b != null && b.onEnabled)
						{
							b.onEnabled = false;
							Call(b, "OnDisable");
						}
					}
				foreach (GameObject o in tree)
					foreach (Component c in o.components.ToArray())
						if (c is Behaviour && ((Behaviour)c).awoken && !c.destroyed)
							Call(c, "OnDestroy");
			}
			g.rect.Attach(null);
			foreach (GameObject o in tree)
				MarkDestroyed(o);
			objects.RemoveAll(o => o.destroyed);
		}

		private static void Collect(GameObject g, List<GameObject> tree)
		{
			g.dying = true;
			tree.Add(g);
			foreach (Transform child in g.rect.children)
				if (!child.go.dying)
					Collect(child.go, tree);
		}

		internal static void MarkDestroyed(GameObject g)
		{
			g.destroyed = true;
			g.dying = true;
			foreach (Component c in g.components)
				c.destroyed = true;
		}

		// ---- scenes ----

		internal static void RequestLoad(int index) => pendingLoad = index;

		private static void LoadScene()
		{
			int index = pendingLoad;
			pendingLoad = -1;
			foreach (GameObject root in new List<GameObject>(objects))
				if (root.rect.parentT == null && !root.keep)
					DestroyObject(root);
			Application.loadedLevel = index;
			List<GameObject> created = ViewLoader.Build(SceneManager.FileOf(index), true, null);
			Register(created);
			Awaken(created);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
			=> invokes.Add(new Invocation { owner = owner, method = method, due = Time.now + time, rate = rate, seq = ++invokeSeq });
		internal static void CancelInvokes(MonoBehaviour owner) => invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));

		private static void RunInvokes()
		{
			invokes.RemoveAll(i => i.owner.destroyed);
			List<Invocation> due = invokes.FindAll(i => i.due <= Time.now);
			due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
			foreach (Invocation i in due)
			{
				if (!invokes.Contains(i) || !i.owner.Live || i.owner.pendingDestroy || i.owner.go.IsPending)
					continue;
				if (i.rate > 0)
					i.due += i.rate;
				else
					invokes.Remove(i);
				MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else
					Run(() => m.Invoke(i.owner, null));
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.Live || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, lastFrame = Time.frameCount };
			c.stack.Push(routine);
			Step(c);
			if (!c.done)
				coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			if (owner == null)
				return;
			foreach (Coroutine c in coroutines)
				if (ReferenceEquals(c.owner, owner))
					c.done = true;
		}

		private static void Step(Coroutine c)
		{
			while (c.stack.Count > 0)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					break;
				}
				if (!moved)
				{
					c.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c.stack.Push((IEnumerator)y);
					continue;
				}
				// Any other yielded value, WaitForEndOfFrame or an AsyncOperation included, just
				// resumes on the next frame here, while Unity resumes the former at the end of the
				// same frame and the latter once the operation completes.
				if (y is WaitForSeconds)
					c.until = Time.now + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine)
					c.waitFor = (Coroutine)y;
				return;
			}
			c.done = true;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed)
				{
					c.done = true;
					continue;
				}
				if (c.lastFrame == Time.frameCount || c.owner.pendingDestroy || c.owner.go.IsPending || Time.now < c.until
					|| (c.waitFor != null && !c.waitFor.done))
					continue;
				c.waitFor = null;
				c.lastFrame = Time.frameCount;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}

	// The engine's SynchronizationContext: work posted from any thread runs at the start of a frame.
	public sealed class PlayerContext : SynchronizationContext
	{
		private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

		public override void Post(SendOrPostCallback d, object state) => queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
		/// <summary>
		/// Send only queues the callback and returns at once, whereas Unity's synchronization
		/// context runs it and waits for it to finish.
		/// </summary>
		public override void Send(SendOrPostCallback d, object state) => Post(d, state);
		public override SynchronizationContext CreateCopy() => this;

		// Runs only the items queued before the drain started.
		internal void Drain()
		{
			int count = queue.Count;
			KeyValuePair<SendOrPostCallback, object> item;
			for (int i = 0; i < count && queue.TryDequeue(out item); i++)
				Player.Run(() => item.Key(item.Value));
		}

		internal void Clear() => queue.Clear();
	}
}
