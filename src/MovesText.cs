using UnityEngine;

public class MovesText : MonoBehaviour {
	
	TextMesh _textMesh;
	public TextMesh gameOverText;
	
	// Use this for initialization
	void Start () {
		_textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetText(float movesRemaining)
	{
		// N0 rounds to a whole number with culture group separators; 1234.6 becomes "1,235".
		_textMesh.text = string.Format("{0}",movesRemaining.ToString("N0"));
		
	}
}
