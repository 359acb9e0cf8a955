/*
 * Plays one looping background track on its own GameObject, which survives scene loads. Init
 * starts the track delayed, fading in or playing. The owner must call Update every frame to
 * advance the delay and the fades. FadeOut ends the track and destroys its object once the volume
 * reaches zero, or at once when fadeOut is zero.
 */
using UnityEngine;

public class Music 
{
	public enum MusicState
	{
		FADE_IN,
		PLAYING,
		FADE_OUT,
		DELAYED,
		NONE
	}
	public GameObject gameObject;
	public float fadeIn = 0.5f;
	public float fadeOut = 0.5f;
	public float delay = 0;
	public bool autoStop;
	public AudioClip clip;
	public MusicState state = MusicState.NONE;
	public AudioSource source;
	public float targetVolume = 0;
	
	public void Init(AudioClip clipToPlay, float fadeInTime, float fadeOutTime, float delayBeforePlaying, float clipVolume,  bool autoStopOnSceneChange)
	{
		gameObject = new GameObject(clipToPlay.name + "_bgm");
		// Kept across scene loads; autoStop is only stored here.
		GameObject.DontDestroyOnLoad(gameObject);
		source = gameObject.AddComponent<AudioSource>();
		source.loop = true;
		source.mute = StateManager.IsMusicMute();
		clip = clipToPlay;
		fadeIn = fadeInTime;
		fadeOut = fadeOutTime;
		autoStop = autoStopOnSceneChange;
		delay = delayBeforePlaying;
		targetVolume = clipVolume;
		source.clip = clip;
		if(delay > 0)
		{
			state = MusicState.DELAYED;
		}
		else if(fadeIn > 0)
		{
			source.Play();
			source.volume = 0;
			state = MusicState.FADE_IN;
		}
		else
		{
			source.Play();
			source.volume = targetVolume;
			state = MusicState.PLAYING;
		}
	}
	
	void Deinit()
	{
		source.Stop();
		GameObject.Destroy(gameObject);
	}
	
	public void FadeOut()
	{
		if(fadeOut > 0)
		{
			state = MusicState.FADE_OUT;
		}
		else
		{
			Deinit();
		}
	}
	
	public void Update()
	{
		// Caps the step at 0.04 s, so a 0.5 s hitch advances a fade or delay by only 0.04 s.
		float dt = Time.deltaTime > 0.04f ? 0.04f : Time.deltaTime;
		switch(state)
		{
		case (MusicState.FADE_IN):
		{
			// Rises at full scale over fadeIn seconds, whatever targetVolume is; with fadeIn 0.5
			// and target 0.5, the target is reached in about 0.25 s.
			source.volume += dt/fadeIn;
			if(source.volume > targetVolume)
			{
				state = MusicState.PLAYING;
				source.volume = targetVolume;
			}
			break;
		}
		case (MusicState.FADE_OUT):
		{
			// Falls at the same full-scale rate over fadeOut seconds, starting from the current
			// volume.
			source.volume -= dt/fadeOut;
			if(source.volume <= 0)
			{
				state = MusicState.NONE;
				source.volume = 0;
				Deinit();
			}
			break;
		}
		
		case (MusicState.DELAYED):
		{
			delay -= dt;
			if(delay <= 0)
			{
				source.Play();
				if(fadeIn > 0)
				{
					source.volume = 0;
					state = MusicState.FADE_IN;
				}
				else
				{
					source.volume = targetVolume;
					state = MusicState.PLAYING;
				}
			}
			break;
		}
			
		}
	}
}
