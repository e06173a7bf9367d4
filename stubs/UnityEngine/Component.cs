// Stand-in for the game engine: Component, Behaviour (enabled) and MonoBehaviour (Invoke, coroutines, print).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go == null ? null : go.rect;
		public string tag { get => go.tag; set => go.tag = value; }

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go == null) base.name = value; else go.name = value; }
		}

		// True on built scene objects; templates and objects being built run nothing and fire no events.
		internal bool Live => go != null && go.IsLive;

		public bool CompareTag(string value) => go.tag == value;
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		internal bool awoken;     // Awake ran
		internal bool onEnabled;  // OnEnable ran and OnDisable has not since
		internal bool started;    // Start ran

		public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (!Live || !go.activeInHierarchy)
					return;
				if (value)
					Player.Activate(this);
				else if (onEnabled)
				{
					onEnabled = false;
					Player.Call(this, "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Player.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Player.CancelInvokes(this, null);
		public void CancelInvoke(string methodName) => Player.CancelInvokes(this, methodName);
		public bool IsInvoking() => Player.IsInvoking(this, null);
		public bool IsInvoking(string methodName) => Player.IsInvoking(this, methodName);

		public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Player.FindMethod(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Player.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(IEnumerator routine) => Player.StopCoroutines(this, c => c.stack.Contains(routine));
		public void StopCoroutine(Coroutine routine) => Player.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => Player.StopCoroutines(this, c => c.method == methodName);
		public void StopAllCoroutines() => Player.StopCoroutines(this, c => true);

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction
	{
	}

	// Resumes the coroutine in the next frame.
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested).
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double until;
		internal Coroutine waitFor;
		internal int lastFrame;
		internal bool done;
	}
}
