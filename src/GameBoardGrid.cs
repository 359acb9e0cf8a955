using UnityEngine;
using AppBody;

/// <summary>
/// This class holds no state, and its Start and Update do nothing.
/// </summary>
public class GameBoardGrid : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
