/*
 * Shows a filled star when the score reaches its target, which SetTarget must set before scores
 * arrive.
 */
using UnityEngine;

public class ScoreTargetStar : MonoBehaviour {

	public SpriteRenderer starFull;
	public ParticlePool particlePool;

	private bool _isFull = false;
	private int _target;

	// Use this for initialization
	void Start () {
		ShowEmpty ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetTarget(int target)
	{
		_target = target;
	}

	public void SetScore(int score)
	{
		if (score >= _target) {
			ShowFull ();
		} else {
			ShowEmpty();
		}
	}

	private void ShowFull()
	{
		// _isFull makes the burst particle play once per crossing; dropping below the target
		// clears it, so reaching the target again replays the burst.
		if (_isFull == false) {
		starFull.gameObject.SetActive(true);
		GameObject p = particlePool.GetParticle("StarBurst");
			p.transform.position = transform.position;
		_isFull = true;
		}
	}

	private void ShowEmpty()
	{
		starFull.gameObject.SetActive (false);
		_isFull = false;
	}
}
