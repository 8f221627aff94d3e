using UnityEngine;

/// <summary>
/// Follows the pointer over the world map: Pointer is the world point under it, as far from the
/// main camera as this object (the globe).
/// </summary>
public class ClusterDetector : MonoBehaviour
{
	public static Vector3 Pointer;

	void Update()
	{
		Camera cam = Camera.main;
		Vector3 screenPoint = Input.mousePosition;
		screenPoint.z = Vector3.Distance(cam.transform.position, transform.position);
		Pointer = cam.ScreenToWorldPoint(screenPoint);
	}
}
