// Stand-in for the game's server and the Facebook Graph API: the data it holds, kept in the file
// that the setting POP_SERVER_DATA names (in memory when it is unset) and seeded from the embedded
// users.json (see the "about" text there for its shape) while there is no such file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Pop.Server
{
	internal class SeedData
	{
		public List<User> Users { get; set; } = new List<User>();
		public List<SentAction> Actions { get; set; } = new List<SentAction>();

		private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
		private string _path;

		public static SeedData Load()
		{
			string path = Environment.GetEnvironmentVariable("POP_SERVER_DATA");
			bool saved = !string.IsNullOrEmpty(path) && File.Exists(path);
			using (Stream stream = saved ? File.OpenRead(path) : typeof(SeedData).Assembly.GetManifestResourceStream("users.json"))
			{
				SeedData seed = JsonSerializer.Deserialize<SeedData>(stream, Options);
				seed._path = path;
				foreach (User user in seed.Users)
				{
					// A registered user has already sent their Facebook friends to the game.
					if (user.GameFriends == null)
						user.GameFriends = user.Registration != null ? new List<string>(user.Friends) : new List<string>();
				}
				return seed;
			}
		}

		/// <summary>Writes the data to the setting's file, if there is one.</summary>
		public void Save()
		{
			if (!string.IsNullOrEmpty(_path))
				File.WriteAllText(_path, JsonSerializer.Serialize(this, Options));
		}
	}

	internal class User
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public List<string> Friends { get; set; } = new List<string>();
		public Registration Registration { get; set; }
		public string CurrentLevelName { get; set; }
		public Dictionary<string, int> Highscores { get; set; } = new Dictionary<string, int>();
		// The social ids stored by /api/friends/UpdateFriends (not in users.json).
		public List<string> GameFriends { get; set; }
	}

	internal class Registration
	{
		public string RegistrationId { get; set; }
		public string MemberId { get; set; }
		public string GameId { get; set; }
	}

	internal class SentAction
	{
		public string From { get; set; }
		public string To { get; set; }
		public int Action { get; set; }
	}
}
