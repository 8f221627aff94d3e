// Stands in for the Facebook SDK for Unity (Facebook.Unity): sign-in succeeds as a local test user and is kept across starts until a log-out, and the Graph API answers "me", "me/picture" and "me/photos" from that user and kept state.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public enum HttpMethod { GET, POST }

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		/// <summary>Why the request failed, null when it succeeded.</summary>
		string Error { get; }
		bool Cancelled { get; }
		/// <summary>The values of the answer (or "error").</summary>
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IGraphResult : IResult
	{
		/// <summary>The picture that a picture request returned, else null.</summary>
		Texture2D Texture { get; }
	}

	class Result : ILoginResult, IGraphResult
	{
		public string Error { get; }
		public bool Cancelled => false;
		public IDictionary<string, object> ResultDictionary { get; }
		public Texture2D Texture { get; }

		/// <summary>An answer with these values, or an error when values is null.</summary>
		public Result(Dictionary<string, object> values, string error = null, Texture2D texture = null)
		{
			Error = error;
			ResultDictionary = values ?? new Dictionary<string, object> { ["error"] = error };
			Texture = texture;
		}
	}

	public class AccessToken
	{
		/// <summary>The signed-in user's token, null while signed out: kept as the SDK keeps it, in a file under
		/// persistentDataPath (the granted permissions, one a line) until a log-out.</summary>
		public static AccessToken CurrentAccessToken =>
			File.Exists(FB.TokenFile) ? new AccessToken { UserId = FB.TestUserId, Permissions = File.ReadAllLines(FB.TokenFile) } : null;
		public string UserId { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		/// <summary>The local test user that every sign-in signs in as.</summary>
		public static string TestUserId = "100000000000001", TestUserName = "Local Test User";
		/// <summary>The photos posted to "me/photos": their ids and the forms sent.</summary>
		public static readonly List<(string id, WWWForm form)> Photos = new List<(string, WWWForm)>();
		internal static string TokenFile => Path.Combine(Application.persistentDataPath, "facebook-token");

		static FB() => EngineLoop.AddResetHandler(() => Photos.Clear());

		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		/// <summary>Signs in; publish permissions asked for here are not granted.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
			LogIn(permissions?.Where(p => !p.StartsWith("publish_")), callback);

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) =>
			LogIn(permissions, callback);

		/// <summary>The test user grants what is asked and keeps what was granted before.</summary>
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var granted = (AccessToken.CurrentAccessToken?.Permissions ?? new string[0]).Union(new[] { "public_profile" }.Concat(permissions ?? Enumerable.Empty<string>())).ToList();
			File.WriteAllLines(TokenFile, granted);
			Debug.Log("FB: logged in as " + TestUserName + " (" + string.Join(",", granted) + ")");
			callback?.Invoke(new Result(new Dictionary<string, object> { ["user_id"] = TestUserId, ["granted_permissions"] = string.Join(",", granted) }));
		}

		public static void LogOut() => File.Delete(TokenFile);

		/// <summary>
		/// The Graph API: GET "me" gives the user's id and name, GET "me/picture" the user's picture (a square of a
		/// colour made from the user id, 200 pixels for type=large, else 50); POST "me/photos" (publish_actions) keeps
		/// the photo and gives its new id.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
		{
			string path = query.TrimStart('/').Split('?')[0];
			var token = AccessToken.CurrentAccessToken;
			Result result;
			if (token == null) result = new Result(null, "An active access token must be used to query information about the current user.");
			else if (path == "me" && method == HttpMethod.GET)
				result = new Result(new Dictionary<string, object> { ["id"] = token.UserId, ["name"] = TestUserName });
			else if (path == "me/picture" && method == HttpMethod.GET)
			{
				int size = query.Contains("type=large") ? 200 : 50;
				var picture = new Texture2D(size, size);
				var rnd = new System.Random(token.UserId.Aggregate(17, (h, ch) => h * 31 + ch));
				var color = new Color((float)rnd.NextDouble(), (float)rnd.NextDouble(), (float)rnd.NextDouble(), 1f);
				picture.SetPixels(Enumerable.Repeat(color, size * size).ToArray());
				picture.Apply();
				result = new Result(new Dictionary<string, object> { ["width"] = size, ["height"] = size }, null, picture);
			}
			else if (path == "me/photos" && method == HttpMethod.POST)
			{
				if (!token.Permissions.Contains("publish_actions")) result = new Result(null, "(#200) Requires the publish_actions permission.");
				else
				{
					string id = token.UserId + (Photos.Count + 1).ToString("D4");
					Photos.Add((id, formData));
					Debug.Log("FB: photo " + id + " posted for " + TestUserName + ": " + formData?.fields.FirstOrDefault(f => f.name == "message").value);
					result = new Result(new Dictionary<string, object> { ["id"] = id, ["post_id"] = token.UserId + "_" + id });
				}
			}
			else result = new Result(null, "Unsupported " + method + " request: " + query);
			callback?.Invoke(result);
		}
	}
}
