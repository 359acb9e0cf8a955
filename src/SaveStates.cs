/*
 * Counts play time every frame into the session and shared totals, saves state on quit and
 * whenever the app is paused, and reports session times on quit and on resume, restarting only
 * sessionTime afterwards.
 */
using UnityEngine;

public class SaveStates : MonoBehaviour
{
	float sessionTime;
	float sessionTimeTotal;

	void Update()
	{
		sessionTime += Time.deltaTime;
		sessionTimeTotal += Time.deltaTime;
		StateManager.timeSinceLastAd += Time.deltaTime;
		
		StateManager.totalTime += Time.deltaTime;
	}

	void OnApplicationQuit()
	{
		GA.API.Design.NewEvent ("sessionTimegoogle", sessionTime);
		GA.API.Design.NewEvent ("sessionTimeTotalgoogle", sessionTimeTotal);
		sessionTime = 0f;
		StateManager.Save ();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			StateManager.Save();
		}
		else
		{
			GA.API.Design.NewEvent ("sessionTimegoogle", sessionTime);
			GA.API.Design.NewEvent ("sessionTimeTotalgoogle", sessionTimeTotal);
			sessionTime = 0f;
		}

	}
}
