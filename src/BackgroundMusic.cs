using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class BackgroundMusic : MonoBehaviour 
{
	public AudioClip clipToPlay;
	
	private static AudioClip _currentClip;
	private static AudioClip _lastClip;
	public float delay = 0.0f;
	public float clipVolume = 1.0f;
	public float fadeInTime = .5f;
	public float fadeOutTime = .5f;
	
	public bool stopOnDestroy = false;
	
	/// <summary>
	/// Static so the tracks outlive scene loads; each BackgroundMusic in a new scene checks this
	/// shared list.
	/// </summary>
	private static List<Music> _sources = new List<Music>();
	
	void Start () 
	{
		bool alreadyPlaying = false;
		// Tracks whose source is gone are dropped first, as Update does.
		_sources.RemoveAll(music => music.source == null || music.gameObject == null);
		// Tracks are matched by clip name: a track already playing keeps playing across scenes,
		// and every other track fades out.
		foreach(Music music in _sources)
		{
			if(music.clip.name == clipToPlay.name)
			{
				alreadyPlaying = true;
				continue;
			}
			
			//fade out the all but the current track (this will save us waiting for next fade in cycle)
			music.FadeOut();
		}
		
		if(!alreadyPlaying)
		{
			Music newMusic = new Music();
			newMusic.Init(clipToPlay,fadeInTime,fadeOutTime,delay,clipVolume,stopOnDestroy);
			_sources.Add(newMusic);
		}
		
		// Each instance subscribes, and OnDestroy removes it again so a destroyed object gets no
		// events.
		StateManager.OnMusicMute += HandleOnMusicMute;
		
	}

	void HandleOnMusicMute (bool mute)
	{
		foreach(Music music in _sources)
		{
			music.source.mute = mute;
		}
	}
	
	void OnDestroy()
	{
		StateManager.OnMusicMute -= HandleOnMusicMute;
		if(stopOnDestroy)
		{
			foreach(Music music in _sources)
			{
				if(music.clip.name == clipToPlay.name)
				{
					music.FadeOut();
				}
			}
		}
	}
	
	public void FadeOut()
	{
		foreach(Music music in _sources)
		{
			if(music.clip.name == clipToPlay.name)
			{
				music.FadeOut();
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Removes entries whose source or object is gone; i-- makes the loop check the item that
		// moves into the freed slot.
		for(var i = 0;i < _sources.Count;i++)
		{
			
			_sources[i].Update();
			if(_sources[i].source == null || _sources[i].gameObject == null)
			{
				_sources.RemoveAt(i);
				i--;
				continue;
			}
		}
	}
}
