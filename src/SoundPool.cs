/*
 * Plays named sound effects from the clips list, keyed by each clip's name. One-shot plays go
 * through the component's own audio source and are throttled per clip by a timer that Update
 * advances each frame. Fade-outs take an idle source from a set of eight created in Start and
 * lower its volume linearly between two playback times. Mute state is read from StateManager in
 * Start and then kept in step through its OnSoundFxMute event, which is unsubscribed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPool : MonoBehaviour
{
	public List<AudioClip> clips;

	private List<AudioSource> _sources = new List<AudioSource>();
	private List<AudioFadeData> _fadeOuts = new List<AudioFadeData>();
	private int _sourceCount = 8;
	private Dictionary<string, SoundPoolClip> _pool = new Dictionary<string, SoundPoolClip>();

	private void Start()
	{
		StateManager.OnSoundFxMute += OnSoundFxMute;
		// Dictionary.Add throws on a repeated key, so two clips with the same name stop Start at
		// that point.
		foreach (AudioClip clip in clips)
			_pool.Add(clip.name, new SoundPoolClip(clip));

		for (int i = 0; i < _sourceCount; i++) {
			_sources.Add(CreateAudioSource());
		}

		if (audio)
			audio.mute = StateManager.IsSoundMute();
		foreach (AudioSource s in _sources)
			s.mute = StateManager.IsSoundMute();
	}

	private AudioSource CreateAudioSource()
	{
		GameObject audioSourceGO = new GameObject();
		return audioSourceGO.AddComponent<AudioSource>();
	}

	private void OnDestroy()
	{
		StateManager.OnSoundFxMute -= OnSoundFxMute;
	}

	private void Update()
	{
		foreach (KeyValuePair<string, SoundPoolClip> k in _pool)
			k.Value.Update();

		// Finished fades are collected first and removed afterwards, because changing _fadeOuts
		// inside its own foreach would throw.
		List<AudioFadeData> toRemove = new List<AudioFadeData>();
		foreach (AudioFadeData data in _fadeOuts) {
			if (data.source.isPlaying) {
				if (data.source.time > data.fadeStartTime) {
					// Volume falls linearly from 1 at fadeStartTime to 0 at fadeEndTime; e.g.
					// start 1, end 3, time 2 gives (3-2)/(3-1) = 0.5.
					data.source.volume = (data.fadeEndTime - data.source.time) / (data.fadeEndTime - data.fadeStartTime);
				}

				// Once stopped, the source reports not playing on a later frame, so its entry is
				// removed and the source can be reused.
				if (data.source.time > data.fadeEndTime) {
					data.source.Stop();
				}
			} else
				toRemove.Add(data);
		}

		foreach (AudioFadeData data in toRemove) {
			_fadeOuts.Remove(data);
		}
	}

	public void PlaySound(string soundName)
	{
		SoundPoolClip clip;
		bool found = _pool.TryGetValue(soundName, out clip);
		if (!found) {
			print(string.Format("{0} not found in pool", soundName));
			return;
		}

		// The timer starts at zero, so a clip can play only after Update has added more than 0.01
		// s, and repeats within 0.01 s of the last play are dropped.
		if (clip.timeSinceLastPlayed > 0.01f) {
			clip.timeSinceLastPlayed = 0f;
			audio.PlayOneShot(clip.clip);
		}
	}
	public void OnSoundFxMute(bool mute)
	{
		if (audio)
			audio.mute = mute;
		foreach (AudioSource s in _sources)
			s.mute = mute;
	}

	public void FadeOutSound(string soundName, float fadeStartTime, float fadeEndTime)
	{
		SoundPoolClip clip;
		bool found = _pool.TryGetValue(soundName, out clip);
		if (!found) {
			print(string.Format("{0} not found in pool", soundName));
			return;
		}

		// grab free source
		AudioSource source = GetFreeSource();
		// When all eight sources are busy, the fade request is dropped without a message.
		if (source == null)
			return;
		source.clip = clip.clip;
		source.volume = 1f;
		source.Play();
		
		AudioFadeData data = new AudioFadeData(source, fadeStartTime, fadeEndTime);
		_fadeOuts.Add(data);
	}
	
	/// <summary>
	/// Returns the first source, in creation order, that is not playing, or null if every source is
	/// busy.
	/// </summary>
	private AudioSource GetFreeSource()
	{
		foreach (AudioSource s in _sources)
			if (!s.isPlaying)
				return s;
		
		return null;
	}
}

public class SoundPoolClip
{
	public float timeSinceLastPlayed;
	public AudioClip clip;

	public SoundPoolClip(AudioClip c)
	{
		clip = c;
	}

	public void Update()
	{
		timeSinceLastPlayed += Time.deltaTime;
	}
}
