/*
 * A balloon that begins idle and, when disarmed, flies upward with its speed restarted from zero
 * and capped at 5. Then it counts the release, plays two sounds and pops at full power. While at
 * rest it keeps the animator delay random.
 */
using UnityEngine;

public class Butterfly : Balloon
{
	private Animator _anim;

	protected override void StartBalloon()
	{
		base.StartBalloon();

		_anim = GetComponentInChildren<Animator>();
		if (_anim)
		{
			_anim.SetBool(ANIMATION_IDLE, true);
			state = IDLE;
		}
	}

	public void Disarm()
	{
		Vector3 tp = targetPosition;
		tp.y = 70;
		tp.x += Random.Range(-10f, 10f);
		targetPosition = tp;

		_speed = 0;
		_maxSpeed = 5;

		spawner.scorer.butterfliesReleased++;
	
		soundPool.PlaySound("POP_Butterfly_01");
		soundPool.PlaySound("POP_UI_Positive_Tinkle_2");
		Pop(0f, int.MaxValue);
	}

	protected override void UpdateBalloon ()
	{
		base.UpdateBalloon ();
		
		if (_anim)
		{
			if (isMoving)
			{	
				_anim.SetFloat(ANIMATION_DELAY, 0f);
			}
			else 
			{
				// A delay that has run out while idle gets a new random wait of 4 to 7.
				float delay = _anim.GetFloat(ANIMATION_DELAY);
				if (delay <= 0 && state == IDLE)
				{
					_anim.SetFloat(ANIMATION_DELAY, Random.Range(4f,7f));
				}
			}	
		}
	}
}
