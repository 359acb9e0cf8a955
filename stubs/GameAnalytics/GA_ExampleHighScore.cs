// Stand-in for the GameAnalytics SDK's high-score example: game over is a design event at the
// given position.
using UnityEngine;

public class GA_ExampleHighScore
{
	public static void GameOver(Vector3 position)
	{
		GA.API.Design.NewEvent("GameOver", null, position);
	}
}
