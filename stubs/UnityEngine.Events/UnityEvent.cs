// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent (runtime listeners only: AddListener, RemoveListener, RemoveAllListeners, Invoke).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase<TAction> where TAction : System.Delegate
	{
		protected readonly List<TAction> m_Listeners = new List<TAction>();

		public void AddListener(TAction call) => m_Listeners.Add(call);
		public void RemoveListener(TAction call) => m_Listeners.Remove(call);
		public void RemoveAllListeners() => m_Listeners.Clear();
		/// <summary>Listeners run in the order they were added; one added or removed while invoking takes effect next time.</summary>
		protected TAction[] Snapshot() => m_Listeners.ToArray();
	}

	public class UnityEvent : UnityEventBase<UnityAction>
	{
		public void Invoke() { foreach (var l in Snapshot()) l(); }
	}

	public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
	{
		public void Invoke(T0 arg0) { foreach (var l in Snapshot()) l(arg0); }
	}
}
