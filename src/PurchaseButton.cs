using UnityEngine;

public class PurchaseButton : MonoBehaviour
{
	public StateManager.PowerUp type;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown()
	{
		// Grants three of the power-up and saves first, then reloads GameBoard directly, without
		// the SceneLoader fade.
		StateManager.AddToPowerUpCount (type, 3);
		StateManager.Save ();
		Application.LoadLevel ("GameBoard");
	}
}
