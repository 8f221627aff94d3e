using UnityEngine;

/// <summary>
/// The world map's intro: it plays on the first visit to the world scene and ends when the loading
/// overlay has faded out; then IntroAnimationDone is saved and MapEvents.OnIntroCompleted and
/// GameEvents.OnClusterAnimationCompleted raised.
/// </summary>
public class ClusterAnimationManager : MonoBehaviour
{
	/// <summary>
	/// True while the map animates.
	/// </summary>
	public static bool IsActive;

	public static bool IsIntroAnimationDone
	{
		get { return SaveAndLoadProxy.Instance.LoadInt("IntroAnimationDone", -1) != -1; }
	}

	void Awake()
	{
		IsActive = !IsIntroAnimationDone;
		SceneLoader.OnFadeOutComplete += OnFadeOutComplete;
	}

	void OnDestroy()
	{
		SceneLoader.OnFadeOutComplete -= OnFadeOutComplete;
	}

	private void OnFadeOutComplete()
	{
		if (!IsActive)
			return;

		IsActive = false;
		SaveAndLoadProxy.Instance.SaveInt("IntroAnimationDone", 1);
		if (MapEvents.OnIntroCompleted != null)
			MapEvents.OnIntroCompleted();
		if (GameEvents.OnClusterAnimationCompleted != null)
			GameEvents.OnClusterAnimationCompleted();
	}
}
