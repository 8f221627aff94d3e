/*
 * In the editor only, pushes the object onto a sphere of radius 27 around its parent's origin. It
 * then turns the object along the surface normal hit by a ray cast toward that centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlacingObject : MonoBehaviour {

	static float targetRadius = 27f;

	void Update () {
		if(Application.isPlaying)
			return;
		float currentRadius = Vector3.Distance(Vector3.zero, transform.localPosition);

		if(currentRadius == 0)
			return;

		// For example, localPosition (0,0,9) has radius 9, is scaled by 3 and becomes (0,0,27).
		transform.localPosition *= targetRadius / currentRadius;

		RaycastHit hit;
		Quaternion rot = new Quaternion();
		// The ray points at the parent's origin in world space.
		Vector3 centre = transform.parent != null ? transform.parent.position : Vector3.zero;
		if (Physics.Raycast (transform.position, centre - transform.position, out hit))
		{
			// The rotation changes only when the ray hits a collider; otherwise the previous
			// rotation stays.
			rot.SetLookRotation(hit.normal);
			transform.rotation = rot;
		}

	}

}
