/*
 * Keeps one level's best result; Merge takes the larger high score and the larger star count
 * separately, e.g. 500 and 800 give 800.
 */
using UnityEngine;

public class LevelResult {

	public int number;

	public int highScore;

	public int stars;

	public LevelResult()
	{

	}

	public void Merge(LevelResult result)
	{
		highScore = Mathf.Max(result.highScore, highScore);
		stars = Mathf.Max(result.stars, stars);
	}
}
