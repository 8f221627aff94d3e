// Stands in for Unity's drawing-side classes: Texture2D (real PNG), Sprite, RenderTexture, Material, Camera, Canvas, CanvasGroup, SortingLayer, Screen, ColorUtility. They keep what the code sets; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>Keeps its pixels (bottom row first, as Unity does); encodes and decodes PNG.</summary>
	public class Texture2D : Texture
	{
		Color32[] m_Pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			base.width = width; base.height = height; this.format = format;
			m_Pixels = new Color32[width * height];
		}
		public override int width { get => base.width; set { } }
		public override int height { get => base.height; set { } }

		/// <summary>
		/// Coordinates outside the texture are dropped here. Unity clamps or repeats them according
		/// to the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
		public void SetPixels(Color[] colors) { for (int i = 0; i < m_Pixels.Length && i < colors.Length; i++) m_Pixels[i] = colors[i]; }
		/// <summary>
		/// Both Apply overloads do nothing, since the pixels live only in m_Pixels. Unity uploads
		/// the pixel data to the GPU here.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

		/// <summary>Copies pixels of the active RenderTexture (blank: nothing is drawn) into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			// With no active RenderTexture, every copied pixel is black. Unity reads from the
			// screen in that case.
			var src = RenderTexture.active;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, src != null ? src.m_Clear : Color.black);
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					var p = m_Pixels[y * width + x];
					raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b);
					if (alpha) raw.WriteByte(p.a);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, width); BE(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		/// <summary>Decodes an 8-bit PNG (gray, RGB, palette, gray+alpha, RGBA; not interlaced) and resizes the texture to it.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80) return false;
			int w = 0, h = 0, type = 0, depth = 0;
			byte[] palette = null, trns = null;
			var idat = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length;)
			{
				int len = RBE(data, pos);
				string name = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				var body = new ArraySegment<byte>(data, pos + 8, len);
				if (name == "IHDR") { w = RBE(data, pos + 8); h = RBE(data, pos + 12); depth = data[pos + 16]; type = data[pos + 17]; if (data[pos + 20] != 0) return false; }
				else if (name == "PLTE") palette = body.ToArray();
				else if (name == "tRNS") trns = body.ToArray();
				else if (name == "IDAT") idat.Write(body);
				else if (name == "IEND") break;
				pos += 12 + len;
			}
			if (depth != 8 || w <= 0 || h <= 0) return false;
			int bpp = type switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
			if (bpp == 0) return false;
			var raw = new MemoryStream();
			idat.Position = 0;
			using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
			var buf = raw.ToArray();
			int stride = w * bpp;
			var prev = new byte[stride];
			var pixels = new Color32[w * h];
			for (int y = 0; y < h; y++)
			{
				int off = y * (stride + 1);
				byte filter = buf[off];
				var line = new byte[stride];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0, x = buf[off + 1 + i];
					line[i] = (byte)(filter switch { 1 => x + a, 2 => x + b, 3 => x + (a + b) / 2, 4 => x + Paeth(a, b, c), _ => x });
				}
				for (int i = 0; i < w; i++)
				{
					int p = i * bpp;
					Color32 col = type switch
					{
						0 => new Color32(line[p], line[p], line[p], 255),
						2 => new Color32(line[p], line[p + 1], line[p + 2], 255),
						3 => new Color32(palette[line[p] * 3], palette[line[p] * 3 + 1], palette[line[p] * 3 + 2], trns != null && line[p] < trns.Length ? trns[line[p]] : (byte)255),
						4 => new Color32(line[p], line[p], line[p], line[p + 1]),
						_ => new Color32(line[p], line[p + 1], line[p + 2], line[p + 3]),
					};
					pixels[(h - 1 - y) * w + i] = col;
				}
				prev = line;
			}
			base.width = w; base.height = h; m_Pixels = pixels;
			return true;
		}

		static int Paeth(int a, int b, int c) { int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c); return pa <= pb && pa <= pc ? a : pb <= pc ? b : c; }
		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static int RBE(byte[] b, int o) => (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			BE(head, 0, data.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head); s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (var b in head.Skip(4).Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			var c = new byte[4];
			BE(c, 0, (int)~crc);
			s.Write(c);
		}
	}

	public class RenderTexture : Texture
	{
		internal Color m_Clear = Color.black;
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture?.name ?? "" };
	}

	/// <summary>Keeps the colors the code sets by property name.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, Color> m_Values = new Dictionary<string, Color>();
		public Material(Material source) { m_Values = new Dictionary<string, Color>(source.m_Values); name = source.name; }
		public Material() { }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string n, Color c) => m_Values[n] = c;
		public Color GetColor(string n) => m_Values.TryGetValue(n, out var c) ? c : Color.white;
		internal override Object CloneObject() => new Material(this);
	}

	public class Camera : Behaviour
	{
		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
		public RenderTexture targetTexture;
		public float farClipPlane = 1000f, nearClipPlane = 0.3f, fieldOfView = 60f, orthographicSize = 5f, depth;
		public bool orthographic;
		public Color backgroundColor = Color.black;
		/// <summary>
		/// The aspect always comes from Screen, even when targetTexture is set. Unity uses the
		/// render target's size in that case.
		/// </summary>
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>Nothing is drawn: the target texture gets the background color.</summary>
		public void Render() { if (targetTexture != null) targetTexture.m_Clear = backgroundColor; }

		Vector2 HalfSize => orthographic ? new Vector2(orthographicSize * aspect, orthographicSize) : new Vector2(aspect, 1f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		/// <summary>Viewport (0..1) to world: orthographic, or on the plane at distance z for a perspective camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var h = HalfSize;
			float dist = orthographic ? 1f : v.z;
			return transform.TransformPoint(new Vector3((v.x * 2 - 1) * h.x * dist, (v.y * 2 - 1) * h.y * dist, v.z));
		}
		/// <summary>
		/// The screen point is divided by Screen.width and Screen.height, not by the camera's pixel
		/// rect or target texture as in Unity.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingLayerID, sortingOrder;
		public float scaleFactor = 1f;
		/// <summary>
		/// No canvas layout exists to rebuild, so this does nothing.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	public struct SortingLayer
	{
		static readonly List<string> s_Names = new List<string> { "Default" };
		/// <summary>The id of a layer name (each new name gets the next id).</summary>
		public static int NameToID(string name) { if (!s_Names.Contains(name)) s_Names.Add(name); return s_Names.IndexOf(name); }
	}

	[Serializable]
	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
	}

	/// <summary>Screen values; all settable by the host and tests. At start (and each reset) env GAME_SCREEN sets the size and,
	/// after it, the safe area: "2436x1125" or "2436x1125 132,63,2172,1062" (x, y, width, height).</summary>
	public static class Screen
	{
		static Rect? s_SafeArea;
		public static int width { get; set; }
		public static int height { get; set; }
		public static bool fullScreen { get; set; }
		public static Resolution[] resolutions { get; set; }
		public static Rect safeArea { get => s_SafeArea ?? new Rect(0, 0, width, height); set => s_SafeArea = value; }
		/// <summary>
		/// The refresh rate here is always 60, whatever was passed to SetResolution.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		/// <summary>
		/// The refreshRate argument is ignored here, unlike Unity.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int refreshRate) => SetResolution(w, h, full);
		static Screen() => Reset();
		internal static void Reset()
		{
			width = 1920; height = 1080; fullScreen = true; s_SafeArea = null;
			float[] v = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? "").Split(new[] { 'x', ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
			if (v.Length >= 2) { width = (int)v[0]; height = (int)v[1]; }
			if (v.Length >= 6) s_SafeArea = new Rect(v[2], v[3], v[4], v[5]);
			// The list is fixed at these two entries. Unity lists the resolutions the display
			// supports.
			resolutions = new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
		}
	}

	public static class ColorUtility
	{
		/// <summary>Parses #RGB, #RGBA, #RRGGBB, #RRGGBBAA and a few color names.</summary>
		public static bool TryParseHtmlString(string s, out Color color)
		{
			color = new Color(0, 0, 0, 1);
			if (string.IsNullOrEmpty(s)) return false;
			if (s[0] != '#')
			{
				// Only these six names are known, so names Unity accepts, such as "blue" or
				// "green", return false here with color left opaque black.
				var names = new Dictionary<string, Color> { ["red"] = Color.red, ["white"] = Color.white, ["black"] = Color.black, ["magenta"] = Color.magenta, ["gray"] = Color.gray, ["yellow"] = new Color(1, 1, 0) };
				return names.TryGetValue(s.ToLowerInvariant(), out color);
			}
			var hex = s.Substring(1);
			if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(c => new string(c, 2)));
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
		public static string ToHtmlStringRGB(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}"; }
		public static string ToHtmlStringRGBA(Color c) { Color32 k = c; return $"{k.r:X2}{k.g:X2}{k.b:X2}{k.a:X2}"; }
	}
}
