/*
 * Holds the member shown in a leaderboard portrait and sets its sprite. SetSprite fetches the
 * SpriteRenderer itself, so it works even before Start.
 */
using UnityEngine;

public class SocialPortrait : MonoBehaviour {

    private SpriteRenderer _spriteRenderer;
    public MemberVM member;

	// Use this for initialization
	void Start () {
        _spriteRenderer = GetComponent<SpriteRenderer>();
	}

    public void SetSprite(Sprite sprite) {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sprite = sprite;
    }
}
