/*
 * Abstract contract for effects that can be switched on or off, delayed, and queried for liveness.
 */
using UnityEngine;

public abstract class PooledParticle : MonoBehaviour
{
    public abstract bool IsAlive();
    public abstract void SetAlive(bool alive);
    public abstract void SetDelay(float delay);
}
