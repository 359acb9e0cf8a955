/*
 * A pooled animated particle that, once alive and past its delay, moves toward targetPosition at 5
 * units per second. It draws with the stored colour's RGB and the current alpha.
 */
using UnityEngine;

public class MoonParticle : PooledAnimatedParticle {
	
	public Vector3 targetPosition;
	float _speed = 5;
	public float alpha = 1;
	Color _color;

	public override void UpdateParticle ()
	{
		base.UpdateParticle ();
		
		if(_alive && _delay <= 0)
		{
			// Components are fetched on first use, because the color setter or an update may run
			// before they are set.
			if(_spriteRenderer == null)
			{
				_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			if(_animator == null)
			{
				_animator = GetComponent<Animator>();
			}
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, _speed * Time.deltaTime);
			Color color = _color;
			color.a = alpha;
			_spriteRenderer.color = color;
			_animator.enabled = true;
		}
	}
	
	public Color color 
	{
		get
		{
			return _color;
		}
		set
		{
			// The setter copies the current alpha into the colour; later alpha changes appear only
			// through UpdateParticle.
			value.a = alpha;
			_color = value;
			if(_spriteRenderer == null)
			{
				_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			_spriteRenderer.color = _color;
		}
	}
}
