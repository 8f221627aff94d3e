// Stands in for the NativeShare plugin: the phone's share sheet. Records what was shared and logs it.
using System.Collections.Generic;
using UnityEngine;

public static class NativeShare
{
	/// <summary>Everything shared so far, oldest first.</summary>
	public static readonly List<(string title, string message, string url)> Shared = new List<(string, string, string)>();

	static NativeShare() => EngineLoop.AddResetHandler(Shared.Clear);

	/// <summary>Opens the share sheet with a title, a message and a link.</summary>
	public static void Share(string title, string message, string url)
	{
		Shared.Add((title, message, url));
		Debug.Log("NativeShare: shared \"" + title + "\": " + message + " " + url);
	}
}
