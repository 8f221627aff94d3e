// Stands in for DOTween's DO... shortcut extension methods that the code calls on Transform, RectTransform, CanvasGroup, UI graphics and ScrollRect, DOKill, and DOPath with PathType/PathMode.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum PathType { Linear, CatmullRom }
	/// <summary>How a path tween would orient its target; positions do not depend on it.</summary>
	public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
		public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
			DOTween.Add(t, duration, () => { var s = t.localScale; return f => t.localScale = Vector3.LerpUnclamped(s, end, f); });

		/// <summary>Turns to the end angles the short way round on each axis.</summary>
		public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
			DOTween.Add(t, duration, () =>
			{
				var s = t.eulerAngles;
				var d = new Vector3(Turn(s.x, end.x), Turn(s.y, end.y), Turn(s.z, end.z));
				return f => t.rotation = Quaternion.Euler(s + d * f);
			});

		static float Turn(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
			DOTween.Add(t, duration, () => { var s = t.anchoredPosition; return f => t.anchoredPosition = Vector2.LerpUnclamped(s, end, f); });
		public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) =>
			DOTween.Add(t, duration, () => { float s = t.anchoredPosition.x; return f => t.anchoredPosition = new Vector2(Mathf.LerpUnclamped(s, end, f), t.anchoredPosition.y); });
		public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
			DOTween.Add(t, duration, () => { float s = t.anchoredPosition.y; return f => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Mathf.LerpUnclamped(s, end, f)); });
		public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration) =>
			DOTween.Add(t, duration, () => { var s = t.sizeDelta; return f => t.sizeDelta = Vector2.LerpUnclamped(s, end, f); });

		public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
			DOTween.Add(g, duration, () => { float s = g.alpha; return f => g.alpha = Mathf.LerpUnclamped(s, end, f); });
		public static Tweener DOFade(this Graphic g, float end, float duration) =>
			DOTween.Add(g, duration, () => { float s = g.color.a; return f => { var c = g.color; c.a = Mathf.LerpUnclamped(s, end, f); g.color = c; }; });
		public static Tweener DOColor(this Graphic g, Color end, float duration) =>
			DOTween.Add(g, duration, () => { var s = g.color; return f => g.color = s + (end - s) * f; });

		public static Tweener DOVerticalNormalizedPos(this ScrollRect s, float end, float duration) =>
			DOTween.Add(s, duration, () => { float v = s.verticalNormalizedPosition; return f => s.verticalNormalizedPosition = Mathf.LerpUnclamped(v, end, f); });

		/// <summary>Kills the tweens on this target; with complete they jump to their end first.</summary>
		public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

		/// <summary>Moves the world position from where it is through the waypoints, at even speed along the path (straight lines or a Catmull-Rom curve).</summary>
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
			DOTween.Add(t, duration, () =>
			{
				var p = new List<Vector3> { t.position };
				p.AddRange(path);
				var at = new float[p.Count];
				for (int i = 1; i < p.Count; i++) at[i] = at[i - 1] + Vector3.Distance(p[i - 1], p[i]);
				return f => t.position = PathPoint(p, at, pathType, Mathf.Clamp01(f) * at[p.Count - 1]);
			});

		static Vector3 PathPoint(List<Vector3> p, float[] at, PathType type, float d)
		{
			int i = 0;
			while (i < p.Count - 2 && d > at[i + 1]) i++;
			if (p.Count < 2) return p[0];
			float len = at[i + 1] - at[i], u = len > 0 ? (d - at[i]) / len : 1f;
			if (type == PathType.Linear) return Vector3.LerpUnclamped(p[i], p[i + 1], u);
			Vector3 p0 = p[i > 0 ? i - 1 : 0], p1 = p[i], p2 = p[i + 1], p3 = p[i + 2 < p.Count ? i + 2 : i + 1];
			return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
		}
	}
}
