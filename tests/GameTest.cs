using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: the engine stand-in is global, so each test starts it afresh with its own
/// data folder and the host's scene builders.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		Environment.SetEnvironmentVariable("GAME_REMOTE_SETTINGS", null);
		Environment.SetEnvironmentVariable("GAME_SERVER_SETTINGS", null);
		Environment.SetEnvironmentVariable("GAME_SCREEN", null);
		EngineLoop.Reset();
		DropStaleHandlers(true);
		Scenes.Register();
	}

	/// <summary>
	/// Drops the static handlers that a reset leaves (Unity's process end would drop them): those of the
	/// objects it destroyed and of the plain objects they held (managers that never unsubscribe), and,
	/// before a test, an earlier test's own.
	/// </summary>
	protected static void DropStaleHandlers(bool earlierTests)
	{
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
			if (!type.ContainsGenericParameters)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!field.IsInitOnly && field.GetValue(null) is Delegate handlers)
						field.SetValue(null, Delegate.Combine(Array.FindAll(handlers.GetInvocationList(), h => !Stale(h.Target, earlierTests))));
	}

	static bool Stale(object target, bool earlierTests) =>
		target is UnityEngine.Object o ? o == null
		: target != null && target.GetType().Name != "<>c" && (earlierTests || target.GetType().Assembly != typeof(GameTest).Assembly);

	/// <summary>Points a stand-in's settings (GAME_REMOTE_SETTINGS, GAME_SERVER_SETTINGS) at a JSON file with this text.</summary>
	protected void Settings(string variable, string json)
	{
		string path = Path.Combine(DataPath, variable + ".json");
		Directory.CreateDirectory(DataPath);
		File.WriteAllText(path, json);
		Environment.SetEnvironmentVariable(variable, path);
	}

	/// <summary>Starts the game as the host does, from the start screen, and runs the frame loop.</summary>
	protected void Launch(float seconds = 20f)
	{
		SceneManager.LoadScene(SceneNames.START_SCENE);
		EngineLoop.Run(seconds);
	}

	/// <summary>Quits and starts the game again on the same saved data.</summary>
	protected void Relaunch(float seconds = 20f)
	{
		EngineLoop.SendApplicationQuit();
		EngineLoop.Reset();
		DropStaleHandlers(false);
		Launch(seconds);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
	}
}
