// Stands in for the Facebook SDK's FB: one local user logs in and out, and the graph requests
// the game makes are answered from memory (photo ids, scores per user, the user's picture).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook
{
	public static class FB
	{
		const string LocalUserId = "100001";
		const string LocalUserName = "Local User";

		static bool _inited;
		static string _userId;
		static int _lastPhotoId;
		static readonly Dictionary<string, int> _scores = new Dictionary<string, int>();
		static Texture2D _picture;

		public static bool IsLoggedIn
		{
			get { return _userId != null; }
		}

		public static void Init(System.Action onInitComplete)
		{
			_inited = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// The local user accepts the asked permissions.
		/// </summary>
		public static void Login(string scope, FacebookDelegate callback)
		{
			FBResult result;
			if (!_inited)
			{
				result = new FBResult(null, "FB.Init has not been called");
			}
			else
			{
				_userId = LocalUserId;
				result = new FBResult("{\"user_id\":\"" + _userId + "\",\"granted_scopes\":\"" + scope + "\"}");
			}

			if (callback != null) callback(result);
		}

		public static void Logout()
		{
			_userId = null;
		}

		/// <summary>
		/// A graph request. formData values are strings, or the bytes of an uploaded file.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, object> formData = null)
		{
			// The query string is dropped, so parameters such as a picture size are ignored here,
			// and the callback runs before API returns, while Facebook answers a graph request
			// asynchronously, after a web request.
			FBResult result = IsLoggedIn
				? Answer(query.Split('?')[0].Replace("/me/", "/" + _userId + "/"), method, formData ?? new Dictionary<string, object>())
				: new FBResult(null, "An active access token must be used to query information about the current user.");

			if (callback != null) callback(result);
		}

		static FBResult Answer(string path, HttpMethod method, Dictionary<string, object> form)
		{
			string[] parts = path.Trim('/').Split('/');
			if (parts.Length != 2)
				return new FBResult(null, "Unknown path components: " + path);

			string node = parts[0];
			string edge = parts[1];

			if (method == HttpMethod.POST && edge == "photos" && node == _userId)
			{
				object image;
				if (!form.TryGetValue("image", out image) || !(image is byte[]))
					return new FBResult(null, "Requires upload file");

				string id = (++_lastPhotoId).ToString();
				object message;
				form.TryGetValue("message", out message);
				Debug.Log("Facebook: photo " + id + " posted with message: " + message);
				return new FBResult("{\"id\":\"" + id + "\"}");
			}

			if (method == HttpMethod.POST && edge == "scores" && node == _userId)
			{
				object value;
				int score;
				if (!form.TryGetValue("score", out value) || !int.TryParse(value as string, out score))
					return new FBResult(null, "The parameter score is required");

				_scores[_userId] = score;
				return new FBResult("{\"success\":true}");
			}

			if (method == HttpMethod.GET && edge == "scores" && node == "app")
			{
				var data = _scores.OrderByDescending(s => s.Value).Select(s => string.Format(
					"{{\"score\":{0},\"user\":{{\"id\":\"{1}\",\"name\":\"{2}\"}}}}", s.Value, s.Key, LocalUserName));
				return new FBResult("{\"data\":[" + string.Join(",", data) + "]}");
			}

			if (method == HttpMethod.GET && edge == "picture" && node == LocalUserId)
			{
				// Every picture request gets the same new 50x50 texture, not the user's profile
				// picture that Facebook returns.
				if (_picture == null)
					_picture = new Texture2D(50, 50, TextureFormat.RGB24, false);
				return new FBResult("", null, _picture);
			}

			return new FBResult(null, "Unsupported " + method + " request: " + path);
		}
	}
}
