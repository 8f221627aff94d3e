// Stands in for the Interpolate helper script: easing functions.
using System;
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
}
