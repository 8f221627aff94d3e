// Stands in for UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode) and AsyncOperation: scenes are built by the host's registered builders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Complete() { progress = 1f; isDone = true; completed?.Invoke(this); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name => m_Name;
		public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
		public static bool operator !=(Scene a, Scene b) => a.m_Name != b.m_Name;
		public override bool Equals(object o) => o is Scene s && s == this;
		public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;
	}

	/// <summary>Loads a scene at the start of the next frame: destroys the root objects that DontDestroyOnLoad did not keep,
	/// runs the builder registered for its name (Awake/OnEnable after the whole scene exists), makes it active, raises sceneLoaded.</summary>
	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		static readonly List<(string name, AsyncOperation op)> s_Pending = new List<(string, AsyncOperation)>();
		static Scene s_Active = new Scene("");

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>The host's builder for a scene name: it creates the scene's objects.</summary>
		public static void RegisterScene(string name, Action build) => s_Builders[name] = build;

		public static Scene GetActiveScene() => s_Active;

		public static void LoadScene(string sceneName) => Queue(sceneName);
		public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(sceneName);

		static AsyncOperation Queue(string name)
		{
			if (name == null || !s_Builders.ContainsKey(name))
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation();
			s_Pending.Add((name, op));
			EngineLoop.s_BeforeFrame = RunPending;
			return op;
		}

		static void RunPending()
		{
			if (s_Pending.Count == 0) return;
			var (name, op) = s_Pending[0];
			if (!op.allowSceneActivation) { op.progress = 0.9f; return; }
			s_Pending.RemoveAt(0);
			Load(name);
			op.Complete();
		}

		static void Load(string name)
		{
			foreach (var t in EngineLoop.Roots()) if (!t.gameObject.m_Keep) EngineLoop.DestroyNow(t.gameObject);
			s_Active = new Scene(name);
			var deferred = new List<Component>();
			EngineLoop.s_Deferred = deferred;
			try { s_Builders[name](); }
			catch (Exception e) { Debug.LogException(e); }
			finally { EngineLoop.EndDeferred(deferred); }
			Time.s_LevelLoadTime = Time.time;
			foreach (var h in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
				try { ((Action<Scene, LoadSceneMode>)h)(s_Active, LoadSceneMode.Single); }
				catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Reset()
		{
			s_Pending.Clear();
			s_Active = new Scene("");
			sceneLoaded = null;
		}
	}
}
