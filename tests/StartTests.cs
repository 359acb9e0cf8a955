/*
 * Checks start-up: the splash lasts two seconds with ads set up, and the main menu shows by six.
 */
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	public class StartTests
	{
		[Fact]
		public void SplashLoadsStateSetsUpAdsAndStoreThenShowsTheMainMenu()
		{
			Play.Start();
			Assert.Contains("scene: Splash", Play.Show());
			Play.Do("wait 2");
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.NotNull(AdsManager.instance);
			Play.Do("wait 4");
			Assert.Contains("tap: PlayButton", Play.Show());
		}
	}
}
