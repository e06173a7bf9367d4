// Stand-in for the game engine: UnityEvent with persistent listeners (set in views, kept by
// Instantiate) and runtime listeners (AddListener, dropped by Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		private sealed class PersistentCall
		{
			internal Object target;
			internal MethodInfo method;
		}

		private readonly List<PersistentCall> persistent = new List<PersistentCall>();

		internal abstract Type ArgumentType { get; }

		// A method taking the event's value, else one taking nothing.
		internal bool AddPersistentListener(Object target, string methodName)
		{
			MethodInfo m = null;
			for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name != methodName)
						continue;
					ParameterInfo[] ps = candidate.GetParameters();
					// Unity's persistent calls can also pass a fixed int, float, string, bool or
					// Object argument; here only the event's value or no argument can be passed.
					if (ps.Length == 1 && ArgumentType != null && ps[0].ParameterType.IsAssignableFrom(ArgumentType))
					{
						m = candidate;
						break;
					}
					if (ps.Length == 0 && m == null)
						m = candidate;
				}
			if (m == null)
				return false;
			persistent.Add(new PersistentCall { target = target, method = m });
			return true;
		}

		internal UnityEventBase CloneWith(Func<Object, Object> remap)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (PersistentCall p in persistent)
				copy.persistent.Add(new PersistentCall { target = remap(p.target), method = p.method });
			return copy;
		}

		protected void InvokePersistent(object arg)
		{
			foreach (PersistentCall p in persistent.ToArray())
			{
				if (p.target == null)
					continue;
				try
				{
					p.method.Invoke(p.target, p.method.GetParameters().Length == 0 ? null : new object[] { arg });
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		private readonly List<UnityAction> calls = new List<UnityAction>();

		internal override Type ArgumentType => null;
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);

		public void Invoke()
		{
			InvokePersistent(null);
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		internal override Type ArgumentType => typeof(T0);

		/// <summary>
		/// Unlike Unity's UnityEvent&lt;T0&gt;, this one has no AddListener, so only persistent
		/// listeners run.
		/// </summary>
		public void Invoke(T0 arg0) => InvokePersistent(arg0);
	}
}
