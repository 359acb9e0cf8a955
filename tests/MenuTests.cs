using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Pop.Tests
{
	public class MenuTests
	{
		private readonly ITestOutputHelper output;
		public MenuTests(ITestOutputHelper output) { this.output = output; }

		[Fact]
		public void Explore()
		{
			Play.Boot();
			Won(3, 1);
			StateManager.plays = 1;
			Play.Do("tap PlayButton");
			Play.WaitFor("Map");
			Play.Do("wait 1");
			output.WriteLine(Play.Show());
			output.WriteLine(Camera.main.transform.position.ToString());
			output.WriteLine(Play.Do("drag 600,480 500,480 400,480 300,480 200,480", "show"));
			output.WriteLine(Camera.main.transform.position.ToString());
			output.WriteLine(Play.Do("tap Level_2", "wait 1", "show"));
			output.WriteLine(string.Join(",", Play.Events()));
			output.WriteLine(Play.log.ToString().Length > 0 ? string.Join("\n", EngineHost.exceptions) : "");
		}

		private static void Won(params int[] stars)
		{
			for (int i = 0; i < stars.Length; i++)
			{
				StateManager.currentLevel = new LevelData { number = i + 1, stars = stars[i], highscore = 1000 * (i + 1) };
				StateManager.UpdateResultsForCurrentLevel();
			}
			StateManager.currentLevel = null;
		}
	}
}
