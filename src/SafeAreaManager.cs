/*
 * Reads Screen.safeArea once in Awake, logs it with the screen size, and exposes a copy through
 * SafeArea; nothing here updates the value afterwards.
 */
using UnityEngine;

public class SafeAreaManager : Singleton<SafeAreaManager>
{
	private Rect _safeArea;

	public Rect SafeArea
	{
		get
		{
			return _safeArea;
		}
	}

	private void Awake()
	{
		UnityEngine.Debug.Log("Screen.safeArea x:" + Screen.safeArea.x + ", y:" + Screen.safeArea.y + ", w:" + Screen.safeArea.width + ", h:" + Screen.safeArea.height);
		UnityEngine.Debug.Log("Screen.width:" + Screen.width + ", Screen.height:" + Screen.height);
		_safeArea = new Rect(Screen.safeArea.x, Screen.safeArea.y, Screen.safeArea.width, Screen.safeArea.height);
		UnityEngine.Debug.Log("safeArea x:" + _safeArea.x + ", y:" + _safeArea.y + ", w:" + _safeArea.width + ", h:" + _safeArea.height);
	}
}
