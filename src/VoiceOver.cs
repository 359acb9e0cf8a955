using UnityEngine;

public class VoiceOver : MonoBehaviour {
	public enum VOType {
		FlavourGoodMove = 0,
		FlavourGreatMove = 1,
		FlavourBoardClear = 2,
		FlavourButterflyFree = 3,
		FlavourIce = 4,
		FlavourGameOver = 5,
		FlavourBallooooom = 6
	}

	// to store the flavour voice over index
	public const int FLAVOR_GOOD_MOVE = 0;
	public const int FLAVOR_BOARD_CLEAR = 1;
		
	public AudioClip audioClip;
	public SpriteRenderer sprite;
	public float delay = 0f;

    private float _currentTime = 0;
	public bool visible;
	
	//Added type field here without updating VO prefabs, so the dragged in empty fields will be all Flavour Good Moves
	public VOType type;
	
	//animator will be used for ballon turning on and off
	private Animator _animator;

    // Use this for initialization
    void Start ()
    {
        // The mute state is read only once here, so these sources do not follow later mute
        // changes.
        gameObject.AddComponent<AudioSource>();
        if (gameObject.audio)
        {
            gameObject.audio.mute = StateManager.IsSoundMute();
        }
		
		_animator = GetComponent<Animator> ();
    }
    
    // Update is called once per frame
    void Update ()
    {
		if(!visible)
			return;
		
		// The sprite.enabled check starts the animator once, when the delay runs out, instead of
		// every frame.
		if(delay <= 0 && sprite.enabled == false)
		{
			sprite.enabled = true;
			if(_animator != null)
			{
				_animator.Play(0);
			}
		}
		
		if(delay > 0) {
			delay -= Time.deltaTime;
		} else {
	        _currentTime += Time.deltaTime;

	        // The bubble stays at most one second, or the clip length if that is shorter.
	        if ((audioClip && (_currentTime > audioClip.length)) || (_currentTime > 1f))
	        {
	            _currentTime = 0;
	            sprite.enabled = false;
				visible = false;
	        }
		}
    }
}
