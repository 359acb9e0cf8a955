/*
 * Reveals the stars one by one, every 0.5 s, each with a smaller, slower star burst and a sound.
 * One delay after the last star, it activates spriteToActivate and disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapStarsController : MonoBehaviour {

	public List<GameObject> stars;
	public GameObject spriteToActivate;
	public GameObject starBurst;
	int _index;
	const float _delay = 0.5f;
	float _delayTimer = _delay;
	bool _ready;
	
	// Use this for initialization
	void Start () {
		// If the star list or the sprite is missing, Update never does anything.
		if(stars != null && spriteToActivate != null)
		{
			_ready = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!_ready)
		{
			return;
		}
		
		_delayTimer -= Time.deltaTime;
		if(_delayTimer < 0)
		{
			_delayTimer = _delay;
			// When _index reaches stars.Count, the final sprite is shown one delay after the last
			// star.
			if(_index < stars.Count)
			{
				stars[_index].SetActive(true);
				GameObject starSplash = (GameObject) Instantiate(starBurst);
				starSplash.transform.position = stars[_index].transform.position;
				if(starSplash.particleSystem != null)
				{
					starSplash.particleSystem.startSize *= 0.666f;
					starSplash.particleSystem.startSpeed *= 0.2f;
				}
				audio.Play();
				starSplash.SetActive(true);
			}
			else
			{
				spriteToActivate.SetActive(true);
				gameObject.SetActive(false);
			}
			_index ++;
		}
	}
}
