/*
 * Shows at most one sprite from starStates for a star state and hides the rest; states run from -1
 * (inactive) to 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarDisplay : MonoBehaviour {
	public const int STATE_INACTIVE = -1;
	public const int STATE_0_STAR = 0;
	public const int STATE_1_STAR = 1;
	public const int STATE_2_STAR = 2;
	public const int STATE_3_STAR = 3;
	public List<SpriteRenderer> starStates;

	void Start () {
	}

	void Update () {
	}

	public void ShowState(int state) {
		foreach(var starState in starStates) {
			if(starState != null) {
				starState.gameObject.SetActive(false);
			}
		}

		// Shifts the state to a list index, e.g. STATE_INACTIVE maps to 0 and STATE_2_STAR to 3.
		int stateIndex = state + 1;
		if(starStates[stateIndex] != null) {
			starStates[stateIndex].gameObject.SetActive(true);	
		}
	}
}
