// Stands in for Unity's WWW and WWWForm (real HTTP through HttpClient) and RemoteSettings (keys from the JSON file named by env GAME_REMOTE_SETTINGS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>An HTTP request started on creation. A coroutine that yields it waits (on the wall clock) until the response is in.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }
		WWW(string url, byte[] postData, Dictionary<string, string> headers, object _)
		{
			this.url = url;
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			foreach (var h in headers ?? new Dictionary<string, string>())
				if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
				{
					req.Content.Headers.Remove(h.Key);
					req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			m_Task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using var resp = await s_Client.SendAsync(req).ConfigureAwait(false);
				m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!resp.IsSuccessStatusCode) m_Error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
			}
			catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; }
		}

		/// <summary>Waits for the response, so that game time does not run past it.</summary>
		public override bool keepWaiting { get { m_Task.Wait(); return false; } }
		public bool isDone => m_Task.IsCompleted;
		public string url { get; }
		public string error => isDone ? m_Error : null;
		public byte[] bytes => isDone ? m_Bytes : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		/// <summary>The response decoded as PNG; an 8x8 texture when it is not one (as Unity gives).</summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture != null || !isDone) return m_Texture;
				m_Texture = new Texture2D(8, 8);
				m_Texture.LoadImage(m_Bytes);
				return m_Texture;
			}
		}

		/// <summary>Lets go of the response; a texture already taken stays with its taker.</summary>
		public void Dispose()
		{
			m_Bytes = new byte[0];
			m_Texture = null;
		}
	}

	/// <summary>Form fields sent as multipart/form-data.</summary>
	public class WWWForm
	{
		readonly List<(string name, byte[] data, string fileName, string mime)> m_Fields = new List<(string, byte[], string, string)>();
		readonly string m_Boundary = "----stand-in-" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) => m_Fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) =>
			m_Fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));

		/// <summary>The fields as (name, value) with binary values as byte[] (read by other stand-ins).</summary>
		public IEnumerable<(string name, object value)> fields => m_Fields.Select(f => (f.name, f.fileName == null ? (object)Encoding.UTF8.GetString(f.data) : f.data));
		public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "multipart/form-data; boundary=" + m_Boundary };
		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in m_Fields)
				{
					W($"--{m_Boundary}\r\nContent-Disposition: form-data; name=\"{f.name}\"");
					W(f.fileName != null ? $"; filename=\"{f.fileName}\"\r\nContent-Type: {f.mime}\r\n\r\n" : "\r\n\r\n");
					ms.Write(f.data, 0, f.data.Length);
					W("\r\n");
				}
				W($"--{m_Boundary}--\r\n");
				return ms.ToArray();
			}
		}
	}

	/// <summary>Remote settings read from the JSON object in the file named by env GAME_REMOTE_SETTINGS.
	/// Updated is raised in the first frame, and again when the app comes back from pause.</summary>
	public static class RemoteSettings
	{
		public delegate void UpdatedEventHandler();
		public static event UpdatedEventHandler Updated;
		static Dictionary<string, JsonElement> s_Values;
		static bool s_Raised;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				var file = Environment.GetEnvironmentVariable("GAME_REMOTE_SETTINGS");
				s_Values = new Dictionary<string, JsonElement>();
				if (!string.IsNullOrEmpty(file) && File.Exists(file))
					using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
						foreach (var p in doc.RootElement.EnumerateObject()) s_Values[p.Name] = p.Value.Clone();
				return s_Values;
			}
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static string[] GetKeys() => Values.Keys.ToArray();
		/// <summary>A string value, or the JSON text of an object or array value.</summary>
		public static string GetString(string key, string defaultValue = "") =>
			Values.TryGetValue(key, out var v) ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText()) : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		public static bool GetBool(string key, bool defaultValue = false) =>
			Values.TryGetValue(key, out var v) ? (v.ValueKind == JsonValueKind.True || (v.ValueKind != JsonValueKind.False && defaultValue)) : defaultValue;

		internal static void Tick() { if (!s_Raised) { s_Raised = true; Raise(); } }
		internal static void Raise()
		{
			foreach (var h in Updated?.GetInvocationList() ?? new Delegate[0])
				try { ((UpdatedEventHandler)h)(); } catch (Exception e) { Debug.LogException(e); }
		}
		internal static void Reset() { s_Values = null; s_Raised = false; Updated = null; }
	}
}
