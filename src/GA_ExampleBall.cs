/*
 * Keeps the example ball moving at a constant speed.
 */
using UnityEngine;

public class GA_ExampleBall : MonoBehaviour
{
	public float Speed = 1;
	
	void Start ()
	{
		// Mostly downward, with a random sideways part in [-0.1, 0.1).
		rigidbody.velocity = new Vector3(Random.value * 0.2f - 0.1f, -1, 0) * Speed;
	}
	
	void Update ()
	{
		rigidbody.AddForce(Vector3.down * 0.0001f);
		// Renormalising every frame fixes the speed at Speed.
		rigidbody.velocity = rigidbody.velocity.normalized * Speed;
	}
}
