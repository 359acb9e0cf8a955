/*
 * Fills the pre-level target screen from StateManager.currentLevel: the level number, a score
 * target based on the stars already earned, an objective line with its icon, and a moves or time
 * line. Level rows are scanned for marker characters, and the first match in the order
 * butterflies, ice cubes, frosted balloons, bombs picks the objective, with a plain score goal
 * when none match. The chosen case also sets the static failReason text. Non-empty objectiveText
 * and movesText from the level replace the built strings, and an objectiveIcon of "puzzle"
 * replaces the objective icon.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TargetScreenController : MonoBehaviour
{
	public TextMesh levelNumber;
	public TextMesh targetValue;
	public TextMesh movesText;
	public TextMesh objectiveText;
	public GameObject oneStar;
	public GameObject twoStar;
	public GameObject threeStar;
	public List<GameObject> objectiveIcons;
	public GameObject butterflyObjectiveIcon;
	public GameObject bombObjectiveIcon;
	public GameObject frostedBalloonObjectiveIcon;
	public GameObject icedBalloonObjectiveIcon;
	public GameObject puzzleObjectiveIcon;
	public GameObject movesObjectiveIcon;
	public GameObject timeObjectiveIcon;
	
	public static string failReason = string.Empty;
	
	// Use this for initialization
	void Start ()
	{
		if (StateManager.currentLevel != null)
		{
			bool butterflies = false;
			bool iceCubes = false;
			bool frostedBalloons = false;
			bool bombs = false;

			foreach (string row in StateManager.currentLevel.rows)
			{
				// Marker characters: '%' for butterflies, 'i' for ice cubes, 'f' for frosted
				// balloons, and the digits 1 to 9 for bombs.
				butterflies |= row.IndexOf('%') != -1;
				iceCubes |= row.IndexOf('i') != -1;
				frostedBalloons |= row.IndexOf('f') != -1;
				foreach (char ch in row)
				{
					bombs |= IsBomb(ch);
				}
			}

			levelNumber.text = "LEVEL " + StateManager.currentLevel.number;
			string target = string.Empty;
			// The target is the next score to beat: 0 stars shows targets[0], 1 shows targets[1],
			// 2 shows targets[2], and 3 or more shows the level's highscore, with the matching
			// star marker turned on.
			if (StateManager.currentLevel.stars == 0)
				target = string.Format("{0:N0}", StateManager.currentLevel.targets[0]);
			else if (StateManager.currentLevel.stars == 1) {
				target = string.Format("{0:N0}", StateManager.currentLevel.targets[1]);
				oneStar.SetActive(true);
			}
			else if (StateManager.currentLevel.stars == 2)
			{
				target = string.Format("{0:N0}", StateManager.currentLevel.targets[2]);
				twoStar.SetActive(true);
			}
			else
			{
				target = string.Format("{0:N0}", StateManager.currentLevel.highscore);
				threeStar.SetActive(true);
			}
			targetValue.text = target;

			bool overrideIcons = StateManager.currentLevel.objectiveIcon == "puzzle";
			if (overrideIcons)
				puzzleObjectiveIcon.SetActive(true);

			string objective = string.Empty;
			string movesStr = string.Empty;
			// A positive move count marks a moves-limited level; otherwise the level is treated as
			// timed.
			if (StateManager.currentLevel.moves > 0)
				movesStr = "score " + StateManager.currentLevel.targets[0] + " in " + StateManager.currentLevel.moves + " moves";
			else
				movesStr = "score " + StateManager.currentLevel.targets[0] + " in " + StateManager.currentLevel.time + " seconds";

			if (butterflies)
			{
				objective = "Free Butterflies";
				failReason = "You didn't free the butterflies.";
				if (!overrideIcons)
					butterflyObjectiveIcon.SetActive(true);
			}
			else if (iceCubes)
			{
				objective = "Smash Ice-Cubes";
				failReason = "You didn't smash the ice-cubes.";
				if (!overrideIcons)
					icedBalloonObjectiveIcon.SetActive(true);
			}
			else if (frostedBalloons)
			{
				objective = "Defrost Balloons";
				failReason = "You didn't defrost the balloons.";
				if (!overrideIcons)
					frostedBalloonObjectiveIcon.SetActive(true);
			}
			else if (bombs)
			{
				objective = "Disarm Bombs";
				failReason = "You didn't disarm the bombs.";
				if (!overrideIcons)
					bombObjectiveIcon.SetActive(true);
			}
			else
			{
				// The score objective uses the star-dependent target text, whereas the default
				// moves line built above uses targets[0].
				objective = "score " + target + " points";
				failReason = "You didn't reach the target score.";
				if (StateManager.currentLevel.moves > 0)
				{
					if (!overrideIcons)
						movesObjectiveIcon.SetActive(true);
				}
				else
				{
					if (!overrideIcons)
						timeObjectiveIcon.SetActive(true);
				}

				// The objective already states the score, so the moves line is cut down to the
				// limit alone.
				if (StateManager.currentLevel.moves > 0)
					movesStr = "in " + StateManager.currentLevel.moves + " moves";
				else
					movesStr = "in " + StateManager.currentLevel.time + " seconds";
			}

			if (!string.IsNullOrEmpty(StateManager.currentLevel.objectiveText))
				objective = StateManager.currentLevel.objectiveText;

			if (!string.IsNullOrEmpty(StateManager.currentLevel.movesText))
				movesStr = StateManager.currentLevel.movesText;

			objectiveText.text = objective;
			movesText.text = movesStr;
		}
	}

	private bool IsBomb(char ch)
	{
		// Only the digits 1 to 9 count as bombs; '0' does not.
		char[] bombChars = new char[] { '9', '8', '7', '6', '5', '4', '3', '2', '1' };
		List<char> bombList = new List<char>(bombChars);
		return bombList.IndexOf(ch) > -1;
	}

	/// <summary>
	/// Hides every icon in objectiveIcons except those whose GameObject name matches the given
	/// name, ignoring case.
	/// </summary>
	public void ShowObjectiveIcon(string objectiveIconName)
	{
		foreach (GameObject oi in objectiveIcons)
		{
			oi.gameObject.SetActive(false);
			if (oi.name.ToLower() == objectiveIconName.ToLower())
			{
				oi.gameObject.SetActive(true);
			}
 		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
