// Stand-in for the game engine: Component, Behaviour and MonoBehaviour (Invoke, coroutines, print).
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

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set { if (go == null) base.name = value; else go.name = value; }
		}

		// True on built scene objects; templates and objects being built run nothing and fire no events.
		internal bool Live => go != null && go.IsLive;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		internal bool awoken;     // Awake ran
		internal bool onEnabled;  // OnEnable ran and OnDisable has not since
		internal bool started;    // Start ran
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Player.AddInvoke(this, methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Player.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Player.CancelInvokes(this);

		public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Player.FindMethod(GetType(), methodName, 0);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Player.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
		}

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
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double until;
		internal Coroutine waitFor;
		internal int lastFrame;
		internal bool done;
	}
}
