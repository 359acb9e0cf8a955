/*
 * Shows one power-up's count in a TextMesh, polling StateManager each frame and rewriting the text
 * only when the count changes.
 */
using UnityEngine;

public class PowerUpCount : MonoBehaviour
{
    TextMesh _textMesh;
	public StateManager.PowerUp type;
    /// <summary>
    /// Starts at -1, so the first Update writes the text unless the count itself is -1.
    /// </summary>
    private int _powerUpCount = -1;

	void Start () { 
        _textMesh = GetComponent<TextMesh>();
	}

	void Update () { 
		int count = StateManager.GetPowerUpCount(type);
		if (count != _powerUpCount)
		{
			// "N0" adds culture-dependent group separators, for example 1234 becomes "1,234".
			_textMesh.text = string.Format("{0}", count.ToString("N0"));
			_powerUpCount = count;
		}
	}
}
