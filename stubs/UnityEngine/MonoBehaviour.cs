// Stands in for UnityEngine.MonoBehaviour and its coroutines (Coroutine, WaitForSeconds, WaitForEndOfFrame, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnableCalled;


		public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = EngineLoop.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
			var routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
			return EngineLoop.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) EngineLoop.StopCoroutine(routine); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in EngineLoop.s_Coroutines.Where(c => c.m_Owner == this && c.m_Root == routine).ToArray()) EngineLoop.StopCoroutine(c);
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in EngineLoop.s_Coroutines.Where(c => c.m_Owner == this && c.m_MethodName == methodName).ToArray()) EngineLoop.StopCoroutine(c);
		}
		public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

		public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => EngineLoop.s_Invokes.RemoveAll(i => i.Target == this);
		public void CancelInvoke(string methodName) => EngineLoop.s_Invokes.RemoveAll(i => i.Target == this && i.Method == methodName);
		public bool IsInvoking() => EngineLoop.s_Invokes.Any(i => i.Target == this);
		public bool IsInvoking(string methodName) => EngineLoop.s_Invokes.Any(i => i.Target == this && i.Method == methodName);

	}

	public class YieldInstruction { }

	/// <summary>A running coroutine: a stack of enumerators (a nested IEnumerator runs on top of its caller).</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		internal float m_WaitUntil;
		internal int m_LastStepFrame = -1;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_End;
		public WaitForSecondsRealtime(float time) { m_End = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < m_End;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}
}
