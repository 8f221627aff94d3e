// Stands in for UnityEngine.UI.ScrollRect: a scroll view whose normalized position places its content inside the viewport.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		/// <summary>The visible area; its own rect when not set.</summary>
		public RectTransform viewport;
		Vector2 m_Normalized = new Vector2(0f, 1f);

		public Vector2 velocity { get; set; }

		public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
		public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }

		/// <summary>(0,0) shows the content's bottom-left part, (1,1) its top-right part.</summary>
		public Vector2 normalizedPosition
		{
			get => m_Normalized;
			set
			{
				m_Normalized = value;
				if (content != null)
				{
					var view = (viewport != null ? viewport : (RectTransform)transform).rect;
					var c = content.rect;
					float hiddenX = Mathf.Max(0f, c.width - view.width), hiddenY = Mathf.Max(0f, c.height - view.height);
					var p = content.anchoredPosition;
					content.anchoredPosition = new Vector2(hiddenX > 0 ? -value.x * hiddenX : p.x, hiddenY > 0 ? (1f - value.y) * hiddenY : p.y);
				}
			}
		}

		public void StopMovement() => velocity = Vector2.zero;
	}
}
