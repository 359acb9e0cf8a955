// Stand-in for the game's server and the Facebook Graph API: the data it holds, loaded from the
// embedded users.json (see the "about" text there for its shape).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Pop.Server
{
	internal class SeedData
	{
		public List<User> Users { get; set; } = new List<User>();
		public List<SentAction> Actions { get; set; } = new List<SentAction>();

		public static SeedData Load()
		{
			using (Stream stream = typeof(SeedData).Assembly.GetManifestResourceStream("users.json"))
			{
				JsonSerializerOptions options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
				SeedData seed = JsonSerializer.Deserialize<SeedData>(stream, options);
				foreach (User user in seed.Users)
				{
					// A registered user has already sent their Facebook friends to the game.
					user.GameFriends = user.Registration != null ? new List<string>(user.Friends) : new List<string>();
				}
				return seed;
			}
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
		// The social ids stored by /api/friends/UpdateFriends (not read from users.json).
		public List<string> GameFriends;
	}

	internal class Registration
	{
		public string RegistrationId { get; set; }
		public string MemberId { get; set; }
		public string GameId { get; set; }
		public string AccessToken { get; set; }
	}

	internal class SentAction
	{
		public string From { get; set; }
		public string To { get; set; }
		public int Action { get; set; }
	}
}
