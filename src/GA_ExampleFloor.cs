/*
 * Colours the example floor red and ends the game when the ball lands.
 */
using UnityEngine;

public class GA_ExampleFloor : MonoBehaviour
{
	void Start ()
	{
		renderer.material.color = Color.red;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Only an object named exactly "Ball" triggers the game over.
		if(collision.gameObject.name.Equals("Ball"))
		{
			GA_ExampleHighScore.GameOver(collision.transform.position);
			Destroy(collision.gameObject);
		}
	}
}
