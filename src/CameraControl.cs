using UnityEngine;

/// <summary>
/// The world camera of the scene it is placed in; Instance is null in scenes without one.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraControl : MonoBehaviour
{
	public static CameraControl Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void SetFarClippingPlane(float distance)
	{
		GetComponent<Camera>().farClipPlane = distance;
	}
}
