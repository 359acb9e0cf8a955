/*
 * Copies another TextMesh's text onto this object's TextMesh on each frame where the two differ.
 */
using UnityEngine;

public class TextShadow : MonoBehaviour {

	private TextMesh _textMesh;
	public TextMesh textToShadow;
	
	void Start () {
		_textMesh = GetComponent<TextMesh>();
	}
	
	void Update () {
		if (_textMesh.text != textToShadow.text) {
			_textMesh.text = textToShadow.text;
		}
	}
}
