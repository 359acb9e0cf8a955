/*
 * Pooled effect driven by an Animator and an optional SpriteRenderer. SetDelay freezes the
 * animation, and a per-frame countdown revives the effect once the delay runs out.
 */
using UnityEngine;

public class PooledAnimatedParticle : PooledParticle
{
    protected Animator _animator;
    protected SpriteRenderer _spriteRenderer;
    protected float _delay;
    protected bool _alive = false;

    void Start()
    {
    }

    void Update()
    {
        UpdateParticle();
    }

    public virtual void UpdateParticle()
    {
        // The countdown only runs while _alive is true; at zero, SetAlive(true) re-enables both
        // the renderer and the animator.
        if (_alive == true && _delay > 0)
        {
            _delay -= Time.deltaTime;
            if (_delay <= 0)
            {
                SetAlive(true);
            }
        }
    }

    public override void SetDelay(float delay)
    {
        // The Animator is fetched lazily, so SetDelay does not depend on Start having run.
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        _animator.enabled = false;
        _delay = delay;
    }

    public override void SetAlive(bool alive)
    {
        if (_spriteRenderer == null)
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
        // The SpriteRenderer is optional; it is toggled only when one exists.
        if (_spriteRenderer)
        {
            _spriteRenderer.enabled = alive;
        }

        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        _animator.enabled = alive;

        _alive = alive;
    }

    public void Deactivate()
    {
        SetAlive(false);
    }

    public override bool IsAlive()
    {
        return _alive;
    }

}
