// Stands in for the Interpolate helper script: easing functions and points along a bezier curve.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
	public enum EaseType { Linear, EaseInOutSine }

	/// <summary>An easing curve: maps the elapsed fraction 0..1 to the travelled fraction 0..1.</summary>
	public static Func<float, float> Ease(EaseType type)
	{
		if (type == EaseType.EaseInOutSine) return t => -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
		return t => t;
	}

	/// <summary>
	/// slices + 1 points from the first control point to the last along the bezier curve of the points,
	/// spaced in time by the ease.
	/// </summary>
	public static IEnumerable<Vector3> NewBezier(Func<float, float> ease, Vector3[] points, int slices)
	{
		for (int i = 0; i <= slices; i++) yield return Bezier(points, ease(slices > 0 ? (float)i / slices : 1f));
	}

	/// <summary>De Casteljau: repeated linear interpolation between neighbouring points.</summary>
	static Vector3 Bezier(Vector3[] points, float t)
	{
		var p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; n--)
			for (int i = 0; i < n; i++) p[i] = Vector3.LerpUnclamped(p[i], p[i + 1], t);
		return p[0];
	}
}
