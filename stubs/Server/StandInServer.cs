// Stand-in for the game's server and the Facebook Graph API: an HTTP server with the Graph
// endpoints at the root and the game server's endpoints under /api; what the game changes is kept
// in the file that POP_SERVER_DATA names (see SeedData).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Encodings.Web;
using System.Threading;

namespace Pop.Server
{
	public class StandInServer : IDisposable
	{
		private const int BadToken = 401;
		private const int UnknownRegistration = 404;

		// Writes "&" in the paging URL and non-ASCII names as they are rather than as \u escapes.
		private static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly object _lock = new object();
		private readonly SeedData _data = SeedData.Load();
		private readonly Dictionary<string, string> _tokens = new Dictionary<string, string>(); // token -> social id
		private int _friendsPageSize = 100;
		private HttpListener _listener;

		public string BaseUrl { get; private set; }

		/// <summary>The largest page /me/friends returns, whatever limit is asked.</summary>
		public int FriendsPageSize
		{
			get { lock (_lock) { return _friendsPageSize; } }
			set { lock (_lock) { _friendsPageSize = value; } }
		}

		public void Start()
		{
			// The free port can be taken between probing and listening, so try a few times.
			for (int attempt = 1; ; attempt++)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				HttpListener listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				try
				{
					listener.Start();
				}
				catch (HttpListenerException) when (attempt < 5)
				{
					listener.Close();
					continue;
				}
				_listener = listener;
				BaseUrl = "http://127.0.0.1:" + port;
				break;
			}
			Thread thread = new Thread(Listen);
			thread.IsBackground = true;
			thread.Name = "StandInServer";
			thread.Start();
		}

		/// <summary>Every access token issued so far is refused from now on.</summary>
		public void RevokeTokens()
		{
			lock (_lock) { _tokens.Clear(); }
		}

		public void Dispose()
		{
			if (_listener != null)
			{
				_listener.Close();
			}
		}

		private void Listen()
		{
			HttpListener listener = _listener;
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
				{
					return; // stopped
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		private class Reply
		{
			public int Status;
			public string ContentType;
			public byte[] Body;
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerResponse response = context.Response;
			try
			{
				Reply reply;
				try
				{
					string body;
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					{
						body = reader.ReadToEnd();
					}
					string path = context.Request.Url.AbsolutePath;
					if (path.Length > 1 && path.EndsWith("/"))
					{
						path = path.TrimEnd('/');
					}
					lock (_lock)
					{
						reply = Route(context.Request.HttpMethod, path, context.Request.QueryString, body);
						if (context.Request.HttpMethod == "POST" && reply.Status == 200)
							_data.Save();
					}
				}
				catch (Exception e)
				{
					reply = Error(500, e.Message);
				}
				response.StatusCode = reply.Status;
				response.ContentType = reply.ContentType;
				response.ContentLength64 = reply.Body.Length;
				response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				response.Close();
			}
			catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
			{
				// The client went away or the server was stopped.
			}
		}

		private Reply Route(string method, string path, NameValueCollection query, string body)
		{
			string[] segments = path.Trim('/').Split('/');
			if (method == "GET")
			{
				// Gives a token for any seeded user named in the query, with no password or
				// consent step. Graph issues tokens only through its login dialog and OAuth flow.
				if (Is(path, "/oauth/login")) return Login(query["user"]);
				if (Is(path, "/me")) return Me(query);
				if (Is(path, "/me/friends")) return MeFriends(path, query);
				if (segments.Length == 2 && segments[1] == "picture") return Picture(segments[0], query);
				if (Is(path, "/api/friends/GetFriends")) return GetFriends(query["registrationId"]);
				if (Is(path, "/api/highscores/GetHighscores")) return GetHighscores(query["registrationId"], query["levelName"]);
				if (Is(path, "/api/rewards/GetRewards")) return GetRewards(query["registrationId"]);
			}
			else if (method == "POST")
			{
				bool known = Is(path, "/api/registrations/UpdateRegistrations") || Is(path, "/api/friends/UpdateFriends")
					|| Is(path, "/api/highscores/SaveHighscores") || Is(path, "/api/friends/SaveActions");
				if (known)
				{
					JsonObject json;
					try
					{
						json = JsonNode.Parse(body) as JsonObject;
					}
					catch (JsonException)
					{
						json = null;
					}
					if (json == null) return Error(400, "the body must be a JSON object");
					if (Is(path, "/api/registrations/UpdateRegistrations")) return UpdateRegistrations(json);
					if (Is(path, "/api/friends/UpdateFriends")) return UpdateFriends(json);
					if (Is(path, "/api/highscores/SaveHighscores")) return SaveHighscores(json);
					return SaveActions(json);
				}
			}
			return Error(404, "not found");
		}

		private static bool Is(string path, string route)
		{
			return string.Equals(path, route, StringComparison.OrdinalIgnoreCase);
		}

		// ---- Sign-in and Graph API ----

		private Reply Login(string name)
		{
			User user = string.IsNullOrEmpty(name) ? _data.Users[0] : _data.Users.FirstOrDefault(u => u.Id == name || u.Name == name);
			if (user == null) return Error(404, "unknown user");
			string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			_tokens[token] = user.Id;
			return Json(new JsonObject { ["access_token"] = token, ["id"] = user.Id, ["name"] = user.Name });
		}

		private Reply Me(NameValueCollection query)
		{
			User user = UserByToken(query["access_token"]);
			if (user == null) return Error(BadToken, "invalid access token");
			return Json(new JsonObject { ["id"] = user.Id, ["name"] = user.Name });
		}

		private Reply MeFriends(string path, NameValueCollection query)
		{
			User user = UserByToken(query["access_token"]);
			if (user == null) return Error(BadToken, "invalid access token");
			int limit, offset;
			if (!int.TryParse(query["limit"], out limit) || limit <= 0 || limit > _friendsPageSize) limit = _friendsPageSize;
			if (!int.TryParse(query["offset"], out offset) || offset < 0) offset = 0;

			// Every seeded friend is listed whether or not they use the game, and paging goes by
			// offset. Graph's /me/friends lists only friends who also use the app and pages by
			// cursor.
			List<User> friends = user.Friends.Select(FindUser).Where(f => f != null).ToList();
			JsonArray data = new JsonArray();
			foreach (User friend in friends.Skip(offset).Take(limit))
			{
				data.Add(new JsonObject { ["id"] = friend.Id, ["name"] = friend.Name });
			}
			JsonObject root = new JsonObject { ["data"] = data };
			if (offset + limit < friends.Count)
			{
				StringBuilder next = new StringBuilder(BaseUrl + path + "?");
				foreach (string key in query.AllKeys.Where(k => k != null && k != "offset"))
				{
					next.Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(query[key])).Append('&');
				}
				next.Append("offset=").Append(offset + limit);
				root["paging"] = new JsonObject { ["next"] = next.ToString() };
			}
			return Json(root);
		}

		private Reply Picture(string id, NameValueCollection query)
		{
			if (FindUser(id) == null) return Error(404, "unknown user");
			// Sends the image itself, always blank white. Graph's picture edge by default
			// redirects to the person's actual profile picture.
			return new Reply { Status = 200, ContentType = "image/png", Body = BlankPng.Create(Size(query["width"]), Size(query["height"])) };
		}

		private static int Size(string text)
		{
			int size;
			if (!int.TryParse(text, out size)) return 50;
			return Math.Clamp(size, 1, 2048);
		}

		// ---- Game server ----

		private Reply UpdateRegistrations(JsonObject json)
		{
			string token = GetString(json, "accessToken");
			string socialId = GetString(json, "socialId");
			User user = UserByToken(token);
			if (user == null || user.Id != socialId) return Error(BadToken, "the access token does not belong to this social id");
			if (user.Registration == null)
			{
				user.Registration = new Registration { RegistrationId = "reg-" + user.Id, MemberId = "member-" + user.Id, GameId = GetString(json, "gameId") };
			}
			return Json(new JsonObject
			{
				["registrationId"] = user.Registration.RegistrationId,
				["memberId"] = user.Registration.MemberId,
				["gameId"] = user.Registration.GameId,
				["socialId"] = user.Id,
				["accessToken"] = token,
				["memberName"] = user.Name,
			});
		}

		private Reply UpdateFriends(JsonObject json)
		{
			User member = Member(GetString(json, "registrationId"));
			if (member == null) return Error(UnknownRegistration, "unknown registration");
			List<string> ids = GetStrings(json, "socialFriends");
			if (ids == null) return Error(400, "socialFriends must be an array of strings");
			foreach (string id in ids)
			{
				if (!member.GameFriends.Contains(id)) member.GameFriends.Add(id);
			}
			return Json(new JsonObject());
		}

		private Reply GetFriends(string registrationId)
		{
			User member = Member(registrationId);
			if (member == null) return Error(UnknownRegistration, "unknown registration");
			JsonArray result = new JsonArray();
			foreach (User friend in RegisteredFriends(member))
			{
				result.Add(new JsonObject { ["name"] = friend.Name, ["socialId"] = friend.Id, ["currentLevelName"] = friend.CurrentLevelName });
			}
			return Json(result);
		}

		private Reply SaveHighscores(JsonObject json)
		{
			User member = Member(GetString(json, "registrationId"));
			if (member == null) return Error(UnknownRegistration, "unknown registration");
			string levelName = GetString(json, "levelName");
			int score;
			if (string.IsNullOrEmpty(levelName) || !TryGetInt(json, "score", out score)) return Error(400, "levelName and score are required");
			int best;
			if (!member.Highscores.TryGetValue(levelName, out best) || score > best) member.Highscores[levelName] = score;
			member.CurrentLevelName = levelName;
			return Json(new JsonObject());
		}

		private Reply GetHighscores(string registrationId, string levelName)
		{
			User member = Member(registrationId);
			if (member == null) return Error(UnknownRegistration, "unknown registration");
			List<User> players = new List<User> { member };
			players.AddRange(RegisteredFriends(member));
			var scores = players
				.Where(p => levelName != null && p.Highscores.ContainsKey(levelName))
				.Select(p => new { p.Id, Score = p.Highscores[levelName] })
				.OrderByDescending(s => s.Score).ThenBy(s => s.Id, StringComparer.Ordinal)
				.ToList();
			JsonArray result = new JsonArray();
			for (int i = 0; i < scores.Count; i++)
			{
				result.Add(new JsonObject { ["socialId"] = scores[i].Id, ["score"] = scores[i].Score, ["place"] = i + 1 });
			}
			return Json(result);
		}

		private Reply SaveActions(JsonObject json)
		{
			User member = Member(GetString(json, "registrationId"));
			if (member == null) return Error(UnknownRegistration, "unknown registration");
			List<string> ids = GetStrings(json, "socialFriends");
			int action;
			if (ids == null || !TryGetInt(json, "action", out action) || (action != 0 && action != 1))
			{
				return Error(400, "socialFriends must be an array of strings and action 0 or 1");
			}
			foreach (string id in ids)
			{
				_data.Actions.Add(new SentAction { From = member.Id, To = id, Action = action });
			}
			return Json(new JsonObject());
		}

		private Reply GetRewards(string registrationId)
		{
			User member = Member(registrationId);
			if (member == null) return Error(UnknownRegistration, "unknown registration");
			JsonArray result = new JsonArray();
			foreach (SentAction action in _data.Actions.Where(a => a.To == member.Id))
			{
				User sender = FindUser(action.From);
				result.Add(new JsonObject { ["socialId"] = action.From, ["name"] = sender != null ? sender.Name : null, ["action"] = action.Action });
			}
			return Json(result);
		}

		// ---- Helpers (called with the lock held) ----

		private User FindUser(string socialId)
		{
			return _data.Users.FirstOrDefault(u => u.Id == socialId);
		}

		private User UserByToken(string token)
		{
			string socialId;
			return token != null && _tokens.TryGetValue(token, out socialId) ? FindUser(socialId) : null;
		}

		private User Member(string registrationId)
		{
			return registrationId == null ? null : _data.Users.FirstOrDefault(u => u.Registration != null && u.Registration.RegistrationId == registrationId);
		}

		private IEnumerable<User> RegisteredFriends(User member)
		{
			return member.GameFriends.Select(FindUser).Where(f => f != null && f.Registration != null);
		}

		private static string GetString(JsonObject json, string key)
		{
			JsonValue value = json[key] as JsonValue;
			string text;
			return value != null && value.TryGetValue(out text) ? text : null;
		}

		private static bool TryGetInt(JsonObject json, string key, out int number)
		{
			number = 0;
			JsonValue value = json[key] as JsonValue;
			return value != null && value.GetValueKind() == JsonValueKind.Number && value.TryGetValue(out number);
		}

		private static List<string> GetStrings(JsonObject json, string key)
		{
			JsonArray array = json[key] as JsonArray;
			if (array == null) return null;
			List<string> result = new List<string>();
			foreach (JsonNode node in array)
			{
				string text;
				if (!(node is JsonValue value) || !value.TryGetValue(out text)) return null;
				result.Add(text);
			}
			return result;
		}

		private static Reply Json(JsonNode node)
		{
			return new Reply { Status = 200, ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(node.ToJsonString(Output)) };
		}

		private static Reply Error(int status, string message)
		{
			// The error is a bare string here, while Graph nests it in an object that carries
			// message, type and code.
			byte[] body = Encoding.UTF8.GetBytes(new JsonObject { ["error"] = message }.ToJsonString(Output));
			return new Reply { Status = status, ContentType = "application/json; charset=utf-8", Body = body };
		}
	}
}
