/*
 * Relays animation events from a child object to its parent Balloon. These cover dying, playing
 * sounds, placing a pooled ice particle, and clearing the frost fade-in and butterfly pop flags
 * once those animations end.
 */
using UnityEngine;

public class AnimationPassthrough : MonoBehaviour {

	public Balloon balloonParent;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Die()
	{
		balloonParent.Die();
	}
	
	void IceParticle()
	{
		GameObject particleGameObject = balloonParent.spawner.particlePool.GetParticle("IceParticle");
		// Only x and y follow the balloon, so the particle keeps its pooled z depth.
		Vector3 pos = particleGameObject.transform.position;
		pos.x = balloonParent.transform.position.x;
		pos.y = balloonParent.transform.position.y;
		particleGameObject.transform.position = pos;
	}

	void FadeInFinished()
	{
		Animator animator = balloonParent.frostSprite.GetComponent<Animator>();
		animator.SetBool(Balloon.ANIMATION_ICE_FADE_IN, false);
	}

	void FadeOutFinished()
	{
		Animator animator = balloonParent.butterflySprite.GetComponent<Animator>();
		animator.SetBool(Balloon.ANIMATION_POP, false);
	}
	
	public void PlaySound(string soundName)
	{
		balloonParent.PlaySound(soundName);
	}
}
