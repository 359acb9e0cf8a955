/*
 * Steers a rigidbody horizontally from input, limiting how much its velocity changes each frame.
 */
using UnityEngine;
 
public class GA_ExampleController : MonoBehaviour
{
	public float Speed = 1;
	public float MaxVelocityChange = 10;
	
	void Update ()
	{
		Vector3 targetVelocity = new Vector3(Input.GetAxis("Horizontal"), 0, 0);
		
		targetVelocity *= Speed;
		
		Vector3 currentVelocity = rigidbody.velocity;
		Vector3 deltaVelocity = targetVelocity - currentVelocity;
		
		// Example: with input 1, Speed 1 and a current x of -20, the delta of 21 is clamped to 10.
		deltaVelocity.x = Mathf.Clamp(deltaVelocity.x, -MaxVelocityChange, MaxVelocityChange);
		deltaVelocity.y = 0;
		deltaVelocity.z = 0;
        
		// VelocityChange applies the delta regardless of mass.
		rigidbody.AddForce(deltaVelocity, ForceMode.VelocityChange);
	}
}
