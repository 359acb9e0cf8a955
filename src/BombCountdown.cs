using UnityEngine;
using System.Collections.Generic;

public class BombCountdown : MonoBehaviour {
	
	public List<Sprite> sprites;
	private  SpriteRenderer _spriteRenderer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Counts outside the sprite list, including negative ones, leave the current sprite unchanged.
	/// </summary>
	public void SetCountdown(int countDown)
	{
		if (countDown < sprites.Count && countDown >= 0)
		{
			// The renderer is fetched lazily, because the count may be set before Start runs.
			if (_spriteRenderer == null)
			{
				_spriteRenderer = GetComponent<SpriteRenderer>();
			}

			_spriteRenderer.sprite = sprites[countDown];
		}
	}
}
