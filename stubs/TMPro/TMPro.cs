// Stands in for TextMesh Pro: TMP_Text with TextMeshProUGUI (UI) and TextMeshPro (world) keeping their text, font, colour and alpha; TMP_FontAsset.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_FontAsset : Object { }

	public class TMP_Text : Graphic
	{
		public string text { get; set; } = "";
		public TMP_FontAsset font { get; set; }
		/// <summary>The alpha of the colour.</summary>
		public float alpha
		{
			get => color.a;
			set { var c = color; c.a = value; color = c; }
		}
	}

	public class TextMeshProUGUI : TMP_Text { }
	public class TextMeshPro : TMP_Text { }
}
