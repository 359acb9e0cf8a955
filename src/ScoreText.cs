using UnityEngine;

public class ScoreText : MonoBehaviour {

	private TextMesh _textMesh;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetText(int score)
	{
		// Fetching lazily lets SetText work before Start has run.
		if (_textMesh == null) {
			_textMesh = GetComponent<TextMesh>();
		}
		// N0 groups digits with no decimals, for example 12345 gives "12,345" under en-US.
		_textMesh.text = string.Format("{0:N0}", score);
	}
}
