using System;
using UnityEngine;

/// <summary>
/// The start screen's comet: MoveComet sends it along the path points, at an even speed, in
/// duration seconds of frames; at the last point it raises CometAtEndOfPath.
/// </summary>
public class MoveTo : MonoBehaviour
{
	public static event EventHandler CometAtEndOfPath;

	public Transform[] path;
	public float duration = 2f;

	private float _time;
	private bool _moving;

	public void MoveComet()
	{
		_time = 0f;
		_moving = true;
		transform.position = path[0].position;
	}

	private void Update()
	{
		if (!_moving)
			return;

		_time += Time.deltaTime;
		float t = Mathf.Clamp01(_time / duration);
		transform.position = PointOnPath(t);

		if (t >= 1f)
		{
			_moving = false;
			if (CometAtEndOfPath != null)
				CometAtEndOfPath(this, EventArgs.Empty);
		}
	}

	private Vector3 PointOnPath(float t)
	{
		float length = 0f;
		for (int i = 1; i < path.Length; i++)
			length += Vector3.Distance(path[i - 1].position, path[i].position);

		float distance = t * length;
		for (int i = 1; i < path.Length; i++)
		{
			float segment = Vector3.Distance(path[i - 1].position, path[i].position);
			if (distance <= segment && segment > 0f)
				return Vector3.Lerp(path[i - 1].position, path[i].position, distance / segment);
			distance -= segment;
		}
		return path[path.Length - 1].position;
	}
}
