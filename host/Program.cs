using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does Unity's part: registers the scene builders, loads the first scene, runs the frame loop and
/// reads typed commands, one a line, until `quit` or the end of its input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		TableLog.Listen();
		Scenes.Register();
		SceneManager.LoadScene(SceneNames.START_SCENE);
		EngineLoop.Frame();
		string line;
		while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
		EngineLoop.SendApplicationQuit();
	}
}
