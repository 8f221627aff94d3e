// Stands in for Unity's player loop: message order (Awake, OnEnable, Start, Update, LateUpdate, ...), coroutines, Invoke, Destroy, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The frame loop that the host and the tests drive. Game time advances FrameTime per frame.</summary>
	public static class EngineLoop
	{
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeItem> s_Invokes = new List<InvokeItem>();
		static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
		static readonly List<Action<float>> s_Hooks = new List<Action<float>>();
		static readonly List<Action> s_ResetHandlers = new List<Action>();
		/// <summary>While a scene builder runs, Awake/OnEnable wait until the whole scene exists (as a scene file loads).</summary>
		internal static List<Component> s_Deferred;
		internal static Action s_BeforeFrame;

		internal sealed class InvokeItem { public MonoBehaviour Target; public string Method; public float Time; public float Repeat; }

		/// <summary>Runs one frame: pending scene load, Starts, Updates, Invokes, coroutines, LateUpdates, frame hooks, end of frame, destroys.</summary>
		public static void Frame()
		{
			Time.Advance();
			s_BeforeFrame?.Invoke();
			Input.BeginFrame();
			RunStarts();
			RemoteSettings.Tick();
			// Behaviours get Update (and LateUpdate below) in the order they were added to
			// s_Behaviours. Unity sets no fixed order between scripts unless a script execution
			// order is configured.
			foreach (var b in Live()) if (b.m_Started && b.isActiveAndEnabled) Send(b, "Update");
			RunInvokes();
			foreach (var c in s_Coroutines.ToArray())
				if (!c.m_Done && c.m_LastStepFrame != Time.frameCount && !(c.m_Wait is WaitForEndOfFrame) && Ready(c)) Step(c);
			foreach (var b in Live()) if (b.m_Started && b.isActiveAndEnabled) Send(b, "LateUpdate");
			ParticleSystem.Tick(Time.deltaTime);
			foreach (var h in s_Hooks.ToArray()) Guard(() => h(Time.deltaTime));
			foreach (var c in s_Coroutines.ToArray())
				if (!c.m_Done && c.m_Wait is WaitForEndOfFrame) { c.m_Wait = null; Step(c); }
			RunDestroys();
		}

		/// <summary>Runs frames until the given game time has passed.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>Called each frame after LateUpdate with Time.deltaTime (tweens register here).</summary>
		public static void AddFrameHook(Action<float> hook) => s_Hooks.Add(hook);
		/// <summary>Called by Reset, so that other stand-ins can clear their state too.</summary>
		public static void AddResetHandler(Action handler) => s_ResetHandlers.Add(handler);

		/// <summary>Sends OnApplicationPause(paused) to all live behaviours.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (var b in Live()) if (b.m_Awoken) Send(b, "OnApplicationPause", paused);
			if (!paused) RemoteSettings.Raise();
		}

		/// <summary>Sends OnApplicationQuit to all live behaviours.</summary>
		public static void SendApplicationQuit()
		{
			foreach (var b in Live()) if (b.m_Awoken) Send(b, "OnApplicationQuit");
		}

		/// <summary>Destroys every object (with OnDisable/OnDestroy) and clears the stand-in's state; scene builders stay.</summary>
		public static void Reset()
		{
			foreach (var go in s_Objects.ToArray()) if (go.m_Transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_Deferred = null;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Screen.Reset(); Resources.Reset(); RemoteSettings.Reset(); ParticleSystem.Reset();
			SceneManagement.SceneManager.Reset();
			foreach (var h in s_ResetHandlers.ToArray()) Guard(h);
		}

		internal static List<Transform> Roots() => s_Objects.Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null).Select(g => g.m_Transform).ToList();
		static MonoBehaviour[] Live() => s_Behaviours.Where(b => !b.m_Destroyed).ToArray();

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				var todo = s_Behaviours.Where(b => !b.m_Destroyed && b.m_Awoken && !b.m_Started && b.isActiveAndEnabled).ToArray();
				if (todo.Length == 0) return;
				foreach (var b in todo)
				{
					if (b.m_Started || !b.isActiveAndEnabled) continue;
					b.m_Started = true;
					if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
				}
			}
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>The method of that name declared on the type or a base (any access), cached.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (s_Methods.TryGetValue((type, name), out var m)) return m;
			for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return s_Methods[(type, name)] = m;
		}

		internal static object Send(MonoBehaviour b, string message, params object[] args)
		{
			var m = FindMethod(b.GetType(), message);
			if (m == null) return null;
			return Call(b, m, m.GetParameters().Length == 0 ? null : args);
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e); }
		}

		// ---- activation ----
		/// <summary>The component's GameObject is (or became) active in the hierarchy: Awake once, then OnEnable when enabled.</summary>
		internal static void Activate(Component c)
		{
			if (s_Deferred != null) { s_Deferred.Add(c); return; }
			if (!(c is MonoBehaviour b) || b.m_Destroyed || !b.gameObject.activeInHierarchy) return;
			if (!b.m_Awoken) { b.m_Awoken = true; Send(b, "Awake"); }
			if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Enable(b);
		}

		internal static void Enable(MonoBehaviour b)
		{
			if (b.m_OnEnableCalled) return;
			b.m_OnEnableCalled = true;
			Send(b, "OnEnable");
		}

		internal static void Disable(MonoBehaviour b)
		{
			if (!b.m_OnEnableCalled) return;
			b.m_OnEnableCalled = false;
			Send(b, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (var g in go.Subtree(true).ToArray())
			{
				if (g.m_Destroyed || (g != go && !g.m_ActiveSelf)) continue;
				foreach (var c in g.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour b)) continue;
					if (active) Activate(b);
					else { Disable(b); StopCoroutines(b); }
				}
			}
		}

		/// <summary>Runs Awake/OnEnable of the components made while the scene builder ran.</summary>
		internal static void EndDeferred(List<Component> list)
		{
			s_Deferred = null;
			foreach (var c in list) Activate(c);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			if (!obj || obj.m_DestroyPending) return;
			// An Object that is neither a GameObject nor a Component is marked destroyed at once,
			// and the delay t is ignored. Unity waits the given time for these objects too.
			if (!(obj is GameObject) && !(obj is Component)) { obj.m_Destroyed = true; return; }
			if (t <= 0) obj.m_DestroyPending = true;
			s_Destroys.Add((obj, Time.time + t));
		}

		static void RunDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = s_Destroys.Where(d => d.time <= Time.time + 1e-5f).ToArray();
				if (due.Length == 0) return;
				s_Destroys.RemoveAll(d => d.time <= Time.time + 1e-5f);
				foreach (var d in due) DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				var all = go.Subtree(true).ToArray();
				foreach (var g in all)
					foreach (var c in g.m_Components.OfType<MonoBehaviour>().ToArray()) { Disable(c); StopCoroutines(c); }
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				foreach (var g in all)
				{
					foreach (var c in g.m_Components.ToArray()) DestroyComponent(c);
					g.m_Destroyed = true;
					s_Objects.Remove(g);
				}
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b) { Disable(b); StopCoroutines(b); }
				DestroyComponent(c);
				c.m_GameObject?.m_Components.Remove(c);
			}
			else obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour b)
			{
				if (b.m_Awoken) Send(b, "OnDestroy");
				s_Behaviours.Remove(b);
				s_Invokes.RemoveAll(i => i.Target == b);
			}
			c.m_Destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c) { c.m_Done = true; s_Coroutines.Remove(c); }
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var c in s_Coroutines.Where(c => c.m_Owner == owner).ToArray()) StopCoroutine(c);
		}

		static bool Ready(Coroutine c)
		{
			switch (c.m_Wait)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= c.m_WaitUntil - 1e-5f;
				case Coroutine other: return other.m_Done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		/// <summary>Runs the coroutine until its next yield, and notes what it waits for.</summary>
		static void Step(Coroutine c)
		{
			c.m_LastStepFrame = Time.frameCount;
			c.m_Wait = null;
			while (!c.m_Done)
			{
				var top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { Finish(c); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c.m_Stack.Push(nested); continue; }
				if (y is Coroutine other && other.m_Done) continue;
				c.m_Wait = y;
				if (y is WaitForSeconds w) c.m_WaitUntil = Time.time + w.m_Seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
			foreach (var w in s_Coroutines.Where(x => x.m_Wait == c).ToArray()) Step(w);
		}

		// ---- invoke ----
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
			s_Invokes.Add(new InvokeItem { Target = target, Method = method, Time = Time.time + time, Repeat = repeat });

		static void RunInvokes()
		{
			foreach (var i in s_Invokes.ToArray())
			{
				if (i.Time > Time.time + 1e-5f || !s_Invokes.Contains(i)) continue;
				if (i.Repeat >= 0) i.Time += Math.Max(i.Repeat, FrameTime); else s_Invokes.Remove(i);
				if (!i.Target) continue;
				var m = FindMethod(i.Target.GetType(), i.Method);
				if (m == null) Debug.LogError($"Trying to Invoke method: {i.Target.GetType().Name}.{i.Method} couldn't be called.");
				else Call(i.Target, m, null);
			}
		}
	}

	/// <summary>Game time: advances EngineLoop.FrameTime (times timeScale) per frame, not by the wall clock.</summary>
	public static class Time
	{
		static double s_Time, s_Unscaled;
		public static float time => (float)s_Time;
		public static float deltaTime { get; private set; }
		public static float unscaledTime => (float)s_Unscaled;
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This follows unscaledTime, so it grows by FrameTime each frame. Unity reads the real
		/// clock since startup here.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static float s_LevelLoadTime;

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = EngineLoop.FrameTime;
			s_Unscaled += (double)(decimal)EngineLoop.FrameTime;
			deltaTime = EngineLoop.FrameTime * timeScale;
			s_Time += (double)(decimal)EngineLoop.FrameTime * timeScale;
		}

		internal static void Reset()
		{
			s_Time = s_Unscaled = 0;
			deltaTime = unscaledDeltaTime = s_LevelLoadTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
