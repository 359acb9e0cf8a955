/*
 * Drives the game through Play and a test server to check the social features: sign-in and the
 * registration it leaves on the device, paged friend lists, a refused token, ask and invite
 * requests, rewards, map portraits, and the friend score panes on the target and win screens. Each
 * test boots or starts the game and signs in through the connect button. It then reads the results
 * from CustardFace.Instance, StateManager, the scene dump returned by Play.Show, or the server's
 * HTTP API through Get. The three helpers keep no state of their own.
 */
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	/// <summary>Job 23: Facebook sign-in, registration, friends, highscores, pictures, ask and invite, rewards.</summary>
	public class SocialTests
	{
		/// <summary>
		/// Taps the connect button, then waits one second so the sign-in requests can answer before
		/// the caller asserts on their results.
		/// </summary>
		private static void SignIn()
		{
			Play.Do("tap FacebookConnectButton", "wait 1");
		}

		/// <summary>
		/// Copies the friend names in list order, so tests can compare them with an exact sequence.
		/// An empty friends list gives an empty result.
		/// </summary>
		private static List<string> FriendNames()
		{
			List<string> names = new List<string>();
			foreach (MemberVM friend in CustardFace.Instance.gameFriends)
				names.Add(friend.name);
			return names;
		}

		/// <summary>
		/// Blocks on .Result to fetch the path synchronously. The path must start with a slash and
		/// carry its own query string, as the rewards and highscores calls below do. A failing
		/// status comes back as an exception and fails the test.
		/// </summary>
		private static string Get(string path)
		{
			using (HttpClient client = new HttpClient())
				return client.GetStringAsync(Play.server.BaseUrl + path).Result;
		}

		/// <summary>
		/// One sign-in must hide the connect button, show the congratulations screen, grant exactly
		/// one wand, and load the player and three friends in that order. A restart that keeps
		/// prefs must then grant nothing more.
		/// </summary>
		[Fact]
		public void SigningInFromTheMainMenuJoinsOnceAndFetchesTheFriendsWhoPlay()
		{
			Play.Boot();
			SignIn();
			string screen = Play.Show();
			Assert.DoesNotContain("FacebookConnectButton", screen);
			Assert.Contains("CongratsContinueButton", screen);
			Assert.Equal(1, StateManager.GetPowerUpCount(StateManager.PowerUp.wand));
			Assert.Equal("Ann Lee", CustardFace.Instance.me.name);
			Assert.Equal(new[] { "Ben Short", "Cara Mills", "Eve Park" }, FriendNames());
			Assert.Contains("joinedSocial:google", Play.Events());
			Play.Do("tap CongratsContinueButton");
			Assert.DoesNotContain("CongratsContinueButton", Play.Show());

			// The next session finds the registration on the device: no second reward.
			Play.Do("quit");
			// keepPrefs carries the stored registration into the new session. The six-second wait
			// matches the splash-to-menu time checked in StartTests.
			Play.Start(keepPrefs: true);
			Play.Do("wait 6");
			SignIn();
			Assert.DoesNotContain("CongratsContinueButton", Play.Show());
			Assert.Equal(1, StateManager.GetPowerUpCount(StateManager.PowerUp.wand));
			Assert.Equal(3, FriendNames().Count);
			CustardFaceEvent highscores = null;
			CustardFace.Instance.RequestHighscoresForLevel("Pop 001", delegate(CustardFaceEvent e) { highscores = e; });
			Play.Do("wait 0.2");
			Assert.True(highscores.success);
		}

		[Fact]
		public void FriendsArriveOverSeveralPagesAndARefusedTokenReportsFailure()
		{
			Play.Boot();
			// A page size of two splits the friends over pages, so Eve only appears if the later
			// page is fetched as well.
			Play.server.FriendsPageSize = 2;
			SignIn();
			// Eve is the fourth friend, on the second page.
			Assert.Contains("Eve Park", FriendNames());

			// events.Add collects every callback, so a second answer from the session would fail
			// Assert.Single.
			Play.server.RevokeTokens();
			List<CustardFaceEvent> events = new List<CustardFaceEvent>();
			CustardFace.Instance.OpenSession(events.Add);
			Play.Do("wait 0.2");
			// Signed in, the session answers once, with the profile's result.
			Assert.False(Assert.Single(events).success);
			Assert.StartsWith("401", events[0].error);
		}

		[Fact]
		public void AskAndInviteReachTheFriendsAndRewardsComeBack()
		{
			Play.Boot();
			CustardFaceEvent rewards = null;
			CustardFace.Instance.RequestRewards(delegate(CustardFaceEvent e) { rewards = e; });
			Play.Do("wait 0.2");
			// Before joining there is no registration for the server to find.
			Assert.False(rewards.success);

			SignIn();
			// Both popups go out from Ann, social id 1001. Ben's registration reg-1002 must then
			// hold two entries from her, with action codes 1 and 0.
			CustardFace.Instance.ShowAskFriendsPopup("Lives", "Send me a life");
			Play.Do("wait 0.5");
			CustardFace.Instance.ShowInviteFriendsPopup("Pop", "Come and play");
			Play.Do("wait 0.5");
			string bensRewards = Get("/api/rewards/GetRewards?registrationId=reg-1002");
			Assert.Contains("{\"socialId\":\"1001\",\"name\":\"Ann Lee\",\"action\":1}", bensRewards);
			Assert.Contains("{\"socialId\":\"1001\",\"name\":\"Ann Lee\",\"action\":0}", bensRewards);

			// Once signed in, the same request succeeds, and its raw string data names social ids
			// 1002 and 1003.
			CustardFace.Instance.RequestRewards(delegate(CustardFaceEvent e) { rewards = e; });
			Play.Do("wait 0.2");
			Assert.True(rewards.success);
			Assert.Contains("\"socialId\":\"1002\"", (string)rewards.data);
			Assert.Contains("\"socialId\":\"1003\"", (string)rewards.data);
		}

		[Fact]
		public void TheMapShowsEachPlayingFriendsPortraitAtTheFriendsLevel()
		{
			Play.Start();
			PlayerPrefs.SetInt("plays", 1);
			Play.Do("wait 6");
			SignIn();
			Play.Do("tap PlayButton", "wait 1");
			Assert.Equal("Map", Application.loadedLevelName);

			List<Vector3> portraits = new List<Vector3>();
			// Only active portrait clones count, so a hidden one is left out of the two expected.
			foreach (GameObject go in EngineHost.sceneObjects)
			{
				if (go.name == "FriendPortrait(Clone)" && go.activeSelf)
					portraits.Add(go.transform.position);
			}
			// Ben is at Pop 003 and Cara at Pop 005; Eve has no level yet.
			Assert.Equal(2, portraits.Count);
			// Each portrait must be at its level marker's position plus this fixed offset.
			Vector3 offset = new Vector3(-0.3f, 0.4f, -9f);
			Assert.Contains(GameObject.Find("Level_3").transform.position + offset, portraits);
			Assert.Contains(GameObject.Find("Level_5").transform.position + offset, portraits);
		}

		[Fact]
		public void TheTargetScreenListsFriendsScoresBestFirstOnlyWhenSignedIn()
		{
			Play.Boot();
			// A bare level 4 with three targets is enough for the target screen to load. With
			// nobody signed in, no SocialName text appears.
			StateManager.currentLevel = new LevelData { number = 4, moves = 20, targets = new[] { 100, 200, 300 }, rows = new[] { "...", "...", "..." } };
			EngineHost.LoadScene("TargetScreen");
			Play.Do("wait 0.5");
			Assert.DoesNotContain("SocialName", Play.Show());

			EngineHost.LoadScene("MainMenu");
			SignIn();
			// With the player's best at 2000, Cara's 2750 ranks above it, so the player takes rank
			// 2. Scores print with thousands separators.
			StateManager.currentLevel.highscore = 2000;
			EngineHost.LoadScene("TargetScreen");
			Play.Do("wait 0.5");
			string screen = Play.Show();
			Assert.Contains("text SocialName1: Cara M.", screen);
			Assert.Contains("text SocialScore1: 2,750", screen);
			Assert.Contains("text SocialRank2: 2", screen);
			Assert.Contains("text SocialName2: Ann L.", screen);
			Assert.Contains("text SocialScore2: 2,000", screen);

			// Before the game friends arrive, a friend's score takes the row shown first with the
			// player's own: the row no longer names the player.
			CustardFace.Instance.gameFriends = new List<MemberVM>();
			EngineHost.LoadScene("TargetScreen");
			Play.Do("wait 0.5");
			screen = Play.Show();
			Assert.Contains("text SocialScore1: 2,750", screen);
			Assert.DoesNotContain("SocialName1", screen);
			// portraits[0] belongs to the first row, which here holds a friend's score that no
			// game friend matches, so its sprite stays null.
			Assert.Null(Play.Find<SocialPaneController>().portraits[0].GetComponent<SpriteRenderer>().sprite);
			Assert.Contains("text SocialName2: Ann L.", screen);
		}

		[Fact]
		public void AWinSendsTheHighscoreWhenSignedInAndTheWinScreenRanksIt()
		{
			Play.Boot();
			SignIn();
			// The win screen ranks the level's highscore of 1800 between Cara above and Ben below.
			StateManager.currentLevel = new LevelData { number = 1, lastScore = 1800, highscore = 1800, stars = 1, targets = new[] { 1000, 2000, 3000 } };
			EngineHost.LoadScene("WinScreen");
			Play.Do("wait 0.5");
			string screen = Play.Show();
			Assert.Contains("text SocialName1: Cara M.", screen);
			Assert.Contains("text SocialName2: Ann L.", screen);
			Assert.Contains("text SocialScore2: 1,800", screen);
			Assert.Contains("text SocialName3: Ben S.", screen);
			// The score is read back through Ben's registration, so the win screen must have sent
			// it to the server, not only shown it.
			Assert.Contains("{\"socialId\":\"1001\",\"score\":1800", Get("/api/highscores/GetHighscores?levelName=Pop%20001&registrationId=reg-1002"));
		}
	}
}
