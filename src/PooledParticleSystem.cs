/*
 * Wraps the GameObject's particleSystem so it can be started after a delay and stopped through the
 * PooledParticle interface.
 */
using UnityEngine;

public class PooledParticleSystem : PooledParticle
{
    float _delay;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down every frame whatever the alive state is, and starts playback when the delay
        // reaches zero.
        if (_delay > 0)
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
        _delay = delay;
    }

    public override void SetAlive(bool alive)
    {
        // Always stops first, so playback restarts from scratch.
        if (particleSystem.isPlaying)
        {
            particleSystem.Stop();
        }
        // SetAlive(true) with a delay still pending only stops the system; Update starts it later.
        if (alive && _delay <= 0)
        {
            particleSystem.Play();
        }
    }

    public override bool IsAlive()
    {
        return particleSystem.IsAlive();
    }
}
