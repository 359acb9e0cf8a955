/*
 * Checks small helpers through Play's host commands. For a moves level it checks the anchored
 * settings button, the board's background, mode label, target stars and score bar. It also checks
 * the hue editor's colour and the MD5 helper against known digests.
 */
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	/// <summary>Job 27: the small helpers the scenes use.</summary>
	public class HelperTests
	{
		[Fact]
		public void HelpersAnchorButtonsAndShowTheLevelsBackgroundModeStarsAndScoreBar()
		{
			Play.Boot();
			Assert.Equal(new Vector3(-4.2f, -5.7f, 0f), GameObject.Find("SettingsButton").transform.position);

			// Targets of 10, 20 and 1000 mean one match worth 20 fills exactly the first two
			// stars.
			StateManager.currentLevel = BoardTests.Level(20, new[] { 10, 20, 1000 }, "y", "g b g b", "b g b g", "g b g b", "r r g b");
			StateManager.currentLevel.background = "bg_night";
			EngineHost.LoadScene("GameBoard");
			Play.Do("wait 0.5");
			Assert.Equal("bg_night", GameObject.Find("BackgroundImage").GetComponent<SpriteRenderer>().sprite.name);
			Assert.NotNull(GameObject.Find("MovesLeft"));
			Assert.Null(GameObject.Find("TimeLeft"));
			ScoreTargetStar[] stars = UnityEngine.Object.FindObjectsOfType<ScoreTargetStar>();
			Assert.False(stars[0].starFull.gameObject.activeSelf);

			Play.Do("drag 0,0 1,0", "wait 1");
			Assert.True(stars[0].starFull.gameObject.activeSelf);
			Assert.True(stars[1].starFull.gameObject.activeSelf);
			Assert.False(stars[2].starFull.gameObject.activeSelf);
			// The bar fills by the share of the highest target: 20 of 1000.
			Transform bar = GameObject.Find("ScoreBar").transform;
			Assert.Equal(0.02f, bar.localScale.x, 3);
			Assert.Equal("moves", Play.Find<Scorer>().gameModeText.text);

			HueEditor hue = Play.Find<HueEditor>();
			// After a 0.1 s wait, hue 0.25 shows as 0.25 in the sprite's red channel.
			hue.hue = 0.25f;
			Play.Do("wait 0.1");
			Assert.Equal(0.25f, hue.GetComponent<SpriteRenderer>().color.r);
			Assert.NotNull(MaterialBank.instance);
		}

		[Fact]
		public void Md5SumGivesTheLowercaseHexDigest()
		{
			// These are the standard MD5 values for "abc" and for empty input, so the result must
			// be lowercase hex with no separators.
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", MD5Wrapper.Md5Sum("abc"));
			Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Wrapper.Md5Sum(""));
		}
	}
}
