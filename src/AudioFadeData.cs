/*
 * Holds an audio source together with the start and end times of a fade on it.
 */
using UnityEngine;

public class AudioFadeData  {

	public AudioSource source;
	public float fadeStartTime;
	public float fadeEndTime;

	public AudioFadeData(AudioSource _source, float _fadeStartTime, float _fadeEndTime)
	{
		source = _source;
		fadeStartTime = _fadeStartTime;
		fadeEndTime = _fadeEndTime;
	}
}
