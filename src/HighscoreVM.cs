/*
 * Holds one highscore entry (social id, rank and score), built either directly or from a parsed
 * JSON dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class HighscoreVM
{
	public string socialId;
	public int place;
	public int score;
	
	public HighscoreVM()
	{
	}
	
	public HighscoreVM(string _socialId, int _place, int _score)
	{
		socialId = _socialId;
		place = _place;
		score = _score;
	}
	
	/// <summary>
	/// socialId must be present, because the indexer throws on a missing key. A missing place or
	/// score becomes -1.
	/// </summary>
	public HighscoreVM(Dictionary <string, object> dictionary)
	{
		socialId = dictionary["socialId"] as String;
		place = GetInt(dictionary, "place", -1);
		score = GetInt(dictionary, "score", -1);
	}
	
	private int GetInt(Dictionary <string, object> dictionary, string key, int defaultValue)
	{
		object val;
		if(dictionary.TryGetValue(key, out val))
		{
			return Convert.ToInt32(val);
		}
		return defaultValue;
	}
	
	/// <summary>
	/// Keeps the higher score and leaves place untouched; for example, 95 merged with 120 gives
	/// 120.
	/// </summary>
	public void Merge(HighscoreVM highscore)
	{
		score = Mathf.Max(highscore.score, score);
	}
}
