/*
 * Holds one level's or tutorial's data as filled by LevelDataParser, plus saved stars and high
 * score that LevelButton copies in.
 */
using UnityEngine;

//Represents one set of level data
public class LevelData {
	
	public int number;
	public string numberString;
	
	public BalloonColor[] colors;
	
	//Level counters
	
	public int moves;
	public int time;

	public string objectiveText;
	public string objectiveIcon;
	public string movesText;
	
	public int[] targets;
	
	public string[] rows;
	
	public int stars;
	public int highscore;
	public int lastScore;
	
	public string background;

	//Tutorial only
	public string winCondition = string.Empty;

	public string winConditionDesc = string.Empty;

	public string winConditionDesc2 = string.Empty;

	public bool locked = true;
	
	public LevelData ()
	{
	}
	
	public BalloonColor GetRandomColor()
	{
		// Random.Range with ints excludes the maximum, so with 6 colors the index runs from 0 to
		// 5.
		return colors[Random.Range(0, colors.Length)];
	}
}
