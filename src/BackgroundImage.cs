/*
 * Shows the current level's background by looking its name up among the inspector-assigned
 * sprites, which Start indexes by sprite name. If no level is loaded yet, Update retries each
 * frame until one is.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class BackgroundImage : MonoBehaviour {
	
	private SpriteRenderer _spriteRenderer;
	
	private Dictionary<string,Sprite> _backgroundImages = new Dictionary<string, Sprite>();
	public List<Sprite> backgroundImageList;
	// Use this for initialization
	
	private bool _waitForLoad = false;
	void Start () {
		_spriteRenderer = GetComponent<SpriteRenderer>();
		foreach(Sprite backgroundImage in backgroundImageList)
		{
			// Dictionary.Add throws if two sprites in the list share a name.
			_backgroundImages.Add(backgroundImage.name,backgroundImage);
		}

		CheckLoaded();
	}
	
	// Update is called once per frame
	void Update () {
		if(_waitForLoad)
		{
			CheckLoaded();
		}
	}


	void CheckLoaded()
	{
		if(StateManager.currentLevel == null)
		{
			_waitForLoad = true;
			return;
		}
		Sprite backgroundSprite = GetBackgroundSprite(StateManager.currentLevel.background);
		if(backgroundSprite != null)
		{
			_spriteRenderer.sprite = GetBackgroundSprite(StateManager.currentLevel.background);
		}
		else
		{
			// A missing or unmatched name only logs and leaves the current sprite, and loading
			// still counts as done below.
			print(string.Format("{0} not found in background images",StateManager.currentLevel.background));
		}

		_waitForLoad = false;
	}
	
	Sprite GetBackgroundSprite(string background)
	{
		Sprite sprite = null;
		// Null or empty names return null without reaching the dictionary, which would throw on a
		// null key.
		if(string.IsNullOrEmpty(background))
		{
			return null;
		}
		_backgroundImages.TryGetValue(background, out sprite);
		return sprite;
	}
}
