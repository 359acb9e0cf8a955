/*
 * Starts voice overs looked up by GameObject name, chosen at random overall or by type, and copies
 * the sound mute setting onto its own audio source. Play calls rely on Start having filled the
 * pool, and playing sets the chosen voice over's delay and visible flag and plays its clip after
 * that delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class VoiceOverController : MonoBehaviour
{
	public List<VoiceOver> voiceOvers;

	private Dictionary<string, VoiceOver> _voiceOverPool = new Dictionary<string, VoiceOver>();
	private List<string> _names = new List<string>();
	

    // Use this for initialization
	void Start ()
	{
		StateManager.OnSoundFxMute += OnSoundFxMute;

        foreach (var voiceOver in voiceOvers)
        {
            // Dictionary.Add throws on a repeated key, so voice over names must be distinct.
            _voiceOverPool.Add(voiceOver.name, voiceOver);
			_names.Add (voiceOver.name);
        }

        if (audio)
        {
            audio.mute = StateManager.IsSoundMute();
        }
	}

    void OnDestroy()
	{
		StateManager.OnSoundFxMute -= OnSoundFxMute;
	}

    public void OnSoundFxMute(bool mute)
    {
        if (audio)
        {
            audio.mute = mute;
        }
    }

	public VoiceOver PlayRandomVoiceOver(float delay)
	{
		string name = _names [UnityEngine.Random.Range (0, _names.Count)];
		
		return PlayVoiceOver (name, delay);
	}

	//overloaded method to play only specific flavours and how delay works with multiple randon ones
	public VoiceOver PlayRandomVoiceOver(float delay, VoiceOver.VOType type)
	{
		List<string> matchingNames = new List<string> ();
		
		foreach(VoiceOver voiceOver in voiceOvers)
		{
			if(voiceOver.type == type)
			{
				matchingNames.Add(voiceOver.name);
				
				//pick the longest one
				delay = (voiceOver.delay > delay) ? voiceOver.delay : delay;
			}
		}
		
		if (matchingNames.Count == 0)
			return null;
		int id = UnityEngine.Random.Range (0, matchingNames.Count);
		string name = matchingNames [id];
		
		return PlayVoiceOver (name, delay);
	}

    public VoiceOver PlayVoiceOver(string name, float delay)
    {
        if (audio)
        {
            audio.Play();
        }

        VoiceOver voiceOver;
        _voiceOverPool.TryGetValue(name, out voiceOver);
        // This overwrites the voice over's own delay, which its Update counts down before showing
        // the sprite.
        voiceOver.delay = delay;
		voiceOver.visible = true;

        if (voiceOver.audio && voiceOver.audioClip)
        {
            voiceOver.audio.clip = voiceOver.audioClip;
            voiceOver.audio.PlayDelayed(delay);
        }

        return voiceOver;
    }
}
