using UnityEngine;

/// <summary>
/// The offer shown when a level is lost narrowly: buy moves, watch an ad for moves, or give up.
/// Scorer wires the three buttons.
/// </summary>
public class OutOfMovesScreenController : MonoBehaviour {

	public ButtonWithDelegate buyMovesButton;
	public ButtonWithDelegate freeMovesButton;
	public ButtonWithDelegate cancelButton;

	public void Show()
	{
		gameObject.SetActive(true);
	}
}
