using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slides the power-up panel in and out. It hides when a touch ends, unless a lock is active or a
/// balloon hit in power-up mode delays it.
/// </summary>
public class IAPPanel : MonoBehaviour {

	public bool shown;

	public List<PowerUpButton> buttons;
	public BalloonToucher toucher;

	[HideInInspector]
	public PowerUpButton currentButton;
	
	private Vector3 _targetPosition;
	private float _delayHide = 0;

	private bool _touchThisFrame;
	private bool _touchLastFrame;
	private bool _balloonHitThisFrame;

	private float _lockDuration = 0;
	private float _minSpeed = 4f;

	StateManager.PowerUp _powerUpMode = StateManager.PowerUp.none;
	
	// Use this for initialization
	void Start () 
	{
		_targetPosition = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(transform.localPosition != _targetPosition)
		{
			float dist = Vector3.Distance(_targetPosition, transform.localPosition);
			// Eases out at ten times the remaining distance per second, with _minSpeed as the
			// floor so it still arrives; e.g. at 0.2 units away it moves at 4, not 2.
			float speed = dist * 10f;
			if(speed < _minSpeed)
			{
				speed = _minSpeed;
			}
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, _targetPosition, speed * Time.deltaTime);
		}

		if(_delayHide > 0)
		{
			_delayHide -= Time.deltaTime;
			if(_delayHide <= 0)
			{
				Hide();
			}
		}

		// Counts down without limit; any value at or below zero means unlocked.
		_lockDuration -= Time.deltaTime;
	}

	void LateUpdate()
	{
		// True only on the frame a touch is released: touching last frame, not touching this one.
		if(shown && !_touchThisFrame && _touchLastFrame)
		{
			// If the player is in power mode and hitting a balloon this frame, postpone the hiding of this panel to allow the player to make mulitple hits
			if(_balloonHitThisFrame && _powerUpMode != StateManager.PowerUp.none)
			{
				DelayHide();
			}
			else
			{
				Hide();
			}
		}
	}

	public void Lock(float duration)
	{
		_lockDuration = duration;
	}

	public void DelayHide()
	{
		if(_lockDuration > 0)
		{
			return;
		}

		// Hide runs one second later from Update, unless the panel is locked by then.
		_delayHide = 1;
	}

	public void Hide()
	{
		if(_lockDuration > 0)
		{
			return;
		}

		_targetPosition = Vector3.zero;
		_targetPosition.y = 0.1f;

		shown = false;

		foreach(PowerUpButton button in buttons)
		{
			button.StopAnimator();
		}

		if(toucher)
		{
			toucher.mode = BalloonToucher.MODE_NORMAL;
		}
	}

	public void Show()
	{
		_lockDuration = .2f; //Stop it from hiding instantly after we press the button to show it. Duration can be overwritten elsewhere.
		_delayHide = -1; //Stop the panel from hiding if another button other than the show button triggered our show.

		_targetPosition = Vector3.zero;
		_targetPosition.y = -3.7f;

		shown = true;
	}

	/// <summary>
	/// Call once per frame before LateUpdate so the previous-frame flag shifts correctly.
	/// </summary>
	public void TouchThisFrame(bool touch)
	{
		_touchLastFrame = _touchThisFrame;
		_touchThisFrame = touch;
	}

	public void BalloonHitThisFrame(bool hit)
	{
		_balloonHitThisFrame = hit;
	}


	public void SetPowerUpMode(StateManager.PowerUp mode)
	{
		_powerUpMode = mode;
	}
}
