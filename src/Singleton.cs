using UnityEngine;

/// <summary>
/// Base of the game's managers: one live instance of T, reached as T.Instance or
/// Singleton&lt;T&gt;.Instance. The instance placed in the scene is found; without one, one is made
/// and kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<T>();
				}
			}
			return _instance;
		}
	}
}
