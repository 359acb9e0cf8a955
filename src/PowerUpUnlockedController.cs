/*
 * Decides at scene start whether the player's highest level earns a power-up reveal, and otherwise
 * sends the player on to the Map scene. Reaching level 10, 14 or 20 while the matching rainbow
 * power-up is still locked shows its icon and text, unlocks it, grants one, saves and plays the
 * sound. Reaching level 5 records the wand as new, loads the Map, and grants one wand only if none
 * was awarded before. Any other level, or a rainbow power-up already unlocked, just loads the Map.
 */
using UnityEngine;

public class PowerUpUnlockedController : MonoBehaviour
{
	public const int RAINBOW_BALLOON_UNLOCK_LEVEL = 10;
	public const int RAINBOW_STAR_UNLOCK_LEVEL = 14;
	public const int RAINBOW_MOON_UNLOCK_LEVEL = 20;
	public const int WAND_UNLOCK_LEVEL = 5;

	public GameObject rainbowStar;
	public GameObject rainbowBalloon;
	public GameObject rainbowMoon;
	public GameObject magicWand;
	public TextMesh powerUpName;
	public TextMesh desc;
	public TextMesh desc2;
	
	// Use this for initialization
	void Start () 
	{
		// The locked check makes each reveal happen once: after the unlock below is saved, a
		// return with highestLevel still 10 falls through to the final else and loads the Map.
		if (StateManager.highestLevel == RAINBOW_BALLOON_UNLOCK_LEVEL && StateManager.GetPowerUpLocked(StateManager.PowerUp.rainbowBalloon)) 
		{
			rainbowBalloon.SetActive(true);
			powerUpName.text = "RAINBOW BALLOON";
			desc.text = "Turn any balloon into a Rainbow Balloon";
			desc2.text = "to combine with any colour.";
			StateManager.newPowerUp = StateManager.PowerUp.rainbowBalloon;
			StateManager.SetPowerUpLocked (StateManager.PowerUp.rainbowBalloon, false);
			StateManager.AddToPowerUpCount (StateManager.PowerUp.rainbowBalloon, 1);
			StateManager.Save ();
			
			if (audio) {
				audio.Play();
			}
		}
		else if (StateManager.highestLevel == WAND_UNLOCK_LEVEL)
		{
			StateManager.newPowerUp = StateManager.PowerUp.wand;
			SceneLoader.instance.LoadLevel("Map", 0.333f);
			
			//Give the older people a free gift of 1 wand - don't do this again, only once.
			if ((StateManager.awardedFreeWand == false))
			{
				StateManager.AddToPowerUpCount(StateManager.PowerUp.wand, 1);
				StateManager.awardedFreeWand = true;
				StateManager.Save();
			}
		}
		else if (StateManager.highestLevel == RAINBOW_STAR_UNLOCK_LEVEL && StateManager.GetPowerUpLocked(StateManager.PowerUp.rainbowStar)) 
		{
			rainbowStar.SetActive(true);
			powerUpName.text = "RAINBOW STAR";
			desc.text = "Turn any balloon into a star";
			desc2.text = "to combine with any colour.";
			StateManager.newPowerUp = StateManager.PowerUp.rainbowStar;
			StateManager.SetPowerUpLocked (StateManager.PowerUp.rainbowStar, false);
			StateManager.AddToPowerUpCount (StateManager.PowerUp.rainbowStar, 1);
			StateManager.Save ();
			
			if (audio) {
				audio.Play();
			}
		}
		else if (StateManager.highestLevel == RAINBOW_MOON_UNLOCK_LEVEL && StateManager.GetPowerUpLocked(StateManager.PowerUp.rainbowMoon))
		{
			rainbowMoon.SetActive(true);
			powerUpName.text = "RAINBOW MOON";
			desc.text = "Turn any balloon into a moon";
			desc2.text = "to combine with any colour.";
			StateManager.newPowerUp = StateManager.PowerUp.rainbowMoon;
			StateManager.SetPowerUpLocked (StateManager.PowerUp.rainbowMoon, false);
			StateManager.AddToPowerUpCount (StateManager.PowerUp.rainbowMoon, 1);
			StateManager.Save ();
			
			if (audio) {
				audio.Play();
			}
		}
		else {
			SceneLoader.instance.LoadLevel("Map", 0.333f);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
