/*
 * A press while plays is still 0 marks the first time and logs an extra event; then plays is
 * counted and the map loads.
 */
using UnityEngine;

public class MainMenuPlayButton : MonoBehaviour {

	void OnMouseDown()
	{
		if(StateManager.plays == 0)
		{
			GA.API.Design.NewEvent("mainMenuPlayFirstTime:" + "google");

			StateManager.firstTime = true;
		}
		
		GA.API.Design.NewEvent("mainMenuPlayPress:" + "google");

		StateManager.plays++;

		SceneLoader.instance.LoadLevel ("Map",.333f); 
	}
}
