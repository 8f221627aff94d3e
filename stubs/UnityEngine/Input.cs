// Stands in for UnityEngine.Input and KeyCode: keys that the host presses for one frame, and the mouse position.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	/// <summary>A key pressed with PressKey is down (GetKeyDown, GetKey) during the next frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Queued = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();

		/// <summary>For the host and tests: presses the key for the next frame.</summary>
		public static void PressKey(KeyCode key) => s_Queued.Add(key);

		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
		public static bool GetKey(KeyCode key) => s_Down.Contains(key);

		internal static void BeginFrame()
		{
			s_Down.Clear();
			s_Down.UnionWith(s_Queued);
			s_Queued.Clear();
		}
		internal static void Reset() { s_Queued.Clear(); s_Down.Clear(); mousePosition = Vector3.zero; }
	}
}
