// Stands in for UnityEngine.UI's auto layout (HorizontalLayoutGroup, VerticalLayoutGroup, LayoutElement, ContentSizeFitter, LayoutRebuilder) and UnityEngine.RectOffset: groups place their active children one after another each frame, fitters size their rect to the group's content.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
	[System.Serializable]
	public class RectOffset { public int left, right, top, bottom; }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
	{
		public RectOffset padding = new RectOffset();
		public float spacing;
		/// <summary>0: children side by side, 1: children stacked downwards.</summary>
		internal abstract int Axis { get; }

		/// <summary>Padding plus the children: summed with spacing along the group's axis, the largest across it.</summary>
		internal float PreferredSize(int axis)
		{
			float size = 0f; int n = 0;
			foreach (var c in Children()) { float s = LayoutRebuilder.Size(c, axis); size = axis == Axis ? size + s : Mathf.Max(size, s); n++; }
			if (axis == Axis && n > 1) size += spacing * (n - 1);
			return size + (axis == 0 ? padding.left + padding.right : padding.top + padding.bottom);
		}

		/// <summary>Places the active children one after another from the top-left corner inside the padding.</summary>
		internal void Arrange()
		{
			float along = Axis == 0 ? padding.left : padding.top;
			foreach (var c in Children())
			{
				float w = LayoutRebuilder.Size(c, 0), h = LayoutRebuilder.Size(c, 1);
				float x = Axis == 0 ? along : padding.left, y = Axis == 1 ? along : padding.top;
				c.anchorMin = c.anchorMax = new Vector2(0f, 1f);
				c.anchoredPosition = new Vector2(x + w * c.pivot.x, -(y + h * (1f - c.pivot.y)));
				along += (Axis == 0 ? w : h) + spacing;
			}
		}

		IEnumerable<RectTransform> Children()
		{
			foreach (Transform t in transform) if (t.gameObject.activeSelf && t is RectTransform rt) yield return rt;
		}

		void LateUpdate() => Arrange();
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override int Axis => 0; }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override int Axis => 1; }

	/// <summary>A minimum size that a layout group gives the element's slot.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : MonoBehaviour
	{
		public float minWidth = -1f, minHeight = -1f;
	}

	/// <summary>Sizes its rect to the preferred size of the layout group on the same object, which then places the children again.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : MonoBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit, verticalFit;

		internal void Fit()
		{
			var g = GetComponent<HorizontalOrVerticalLayoutGroup>();
			if (g == null || !g.enabled) return;
			var rt = (RectTransform)transform;
			if (horizontalFit != FitMode.Unconstrained) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, g.PreferredSize(0));
			if (verticalFit != FitMode.Unconstrained) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, g.PreferredSize(1));
			g.Arrange();
		}

		void LateUpdate() => Fit();
	}

	public static class LayoutRebuilder
	{
		/// <summary>Lays out the rect and everything under it now, innermost first.</summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) => Rebuild(layoutRoot);

		static void Rebuild(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (Transform c in t) Rebuild(c);
			var f = t.GetComponent<ContentSizeFitter>();
			if (f != null && f.enabled) f.Fit();
			var g = t.GetComponent<HorizontalOrVerticalLayoutGroup>();
			if (g != null && g.enabled) g.Arrange();
		}

		/// <summary>The element's size on an axis, widened to its LayoutElement's minimum.</summary>
		internal static float Size(RectTransform rt, int axis)
		{
			float size = axis == 0 ? rt.rect.width : rt.rect.height;
			var e = rt.GetComponent<LayoutElement>();
			if (e != null && e.enabled) size = Mathf.Max(size, axis == 0 ? e.minWidth : e.minHeight);
			return size;
		}
	}
}
