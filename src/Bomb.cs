/*
 * A balloon that only the strongest pop removes: Pop returns at once for any power below
 * int.MaxValue, and Disarm passes exactly that value after sending the bomb far down. Explode
 * instead flags the scorer, plays the explode animation and a particle, and moves it off screen
 * without popping. The movesRemaining setter keeps the countdown sprite in step.
 */
using UnityEngine;

public class Bomb : Balloon {

	public const string ANIMATION_EXPLODE = "explode";

	public BombCountdown countdown;
	
	private int _movesRemaining;
	/// <summary>
	/// Every assignment also updates the countdown, and BombCountdown leaves its sprite unchanged
	/// for values outside its sprite list.
	/// </summary>
	public int movesRemaining
	{
		set 
		{
			_movesRemaining = value;

			countdown.SetCountdown(_movesRemaining);
		}
		get
		{
			return _movesRemaining;
		}
	}

	protected override void ResetAnimation()
	{
		base.ResetAnimation();

		if (_animator == null)
		{
			return ;
		}

		_animator.SetBool(ANIMATION_EXPLODE, false);
	}

	public void Disarm()
	{
		Vector3 tp = targetPosition;
		tp.y = -70;
		// The random sideways drift of up to 10 units either way spreads disarmed bombs apart as
		// they leave.
		tp.x += Random.Range(-10f, 10f);
		targetPosition = tp;
		spawner.scorer.bombsDisarmed++;

		soundPool.PlaySound("POP_Gen_Woosh_01");
		// int.MaxValue is the one power that gets past the guard in Pop.
		Pop(0f, int.MaxValue);
	}

	public void Explode()
	{
		spawner.scorer.bombExploded = true;
		spawner.scorer.voiceOverController.PlayRandomVoiceOver(0.2f, VoiceOver.VOType.FlavourBallooooom);

		// ResetAnimation clears the explode flag first, so the true set next is a fresh change.
		ResetAnimation();
		_animator.SetBool(ANIMATION_EXPLODE, true);
		_animator.SetFloat(ANIMATION_DELAY, 0f);

		GameObject go = spawner.particlePool.GetParticle("Particle_Explode");
		Vector3 position = go.transform.position;
		position.x = transform.position.x;
		position.y = transform.position.y;

		go.transform.position = position;

		//move the balloon off the screen
		Vector2 offscreenTarget = targetPosition;
		offscreenTarget.y = -7f;

		targetPosition = offscreenTarget;
	}

	public override void Pop (float delay, int popPower)
	{
		//bomb cannot pop normally
		if (popPower < int.MaxValue)
		{
			return;
		}

		// The base reset is called directly, so the explode flag is left as it was.
		base.ResetAnimation();
		
		_animator.SetFloat(ANIMATION_DELAY, delay);
		_animator.SetBool(ANIMATION_POP, true);
	}

	/// <summary>
	/// Left empty so a bomb keeps its own look when asked to show normal.
	/// </summary>
	protected override void ShowNormal ()
	{
	
	}

	/// <summary>
	/// Left empty so a bomb never turns into another balloon.
	/// </summary>
	public override void Morph (Balloon target)
	{

	}
}
