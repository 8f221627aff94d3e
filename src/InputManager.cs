using System;
using UnityEngine;

/// <summary>
/// Raises OnKeyDownInput for every key pressed this frame; Escape (Android's back key) also
/// counts as GameEvents.EscapeClicked.
/// </summary>
public class InputManager : MonoBehaviour
{
	public static Action<KeyCode> OnKeyDownInput;

	private static readonly KeyCode[] _keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

	private void Update()
	{
		for (int i = 0; i < _keys.Length; i++)
		{
			if (!Input.GetKeyDown(_keys[i]))
				continue;

			if (OnKeyDownInput != null)
				OnKeyDownInput(_keys[i]);

			if (_keys[i] == KeyCode.Escape)
				GameEvents.EscapeClicked();
		}
	}
}
