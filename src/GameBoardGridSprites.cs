using UnityEngine;
using AppBody;

/// <summary>
/// These are sprite slots filled in the Inspector; the component has no logic of its own.
/// </summary>
public class GameBoardGridSprites : MonoBehaviour {
	
	public Sprite topSide;
	public Sprite bottomSide;
	public Sprite leftSide;
	public Sprite rightSide;
	public Sprite midTop;
	public Sprite midBottom;
	public Sprite midLeft;
	public Sprite midRight;
	public Sprite topLeft;
	public Sprite topRight;
	public Sprite bottomLeft;
	public Sprite bottomRight;
	public Sprite middle;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
