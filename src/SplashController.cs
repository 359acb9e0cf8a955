/*
 * Shows a series of splash sprites loaded from Resources, fading a black sprite in and out over
 * each one, then moves to the main menu. Start loads saved state, sets up ads and checks that the
 * black-out and splash objects are usable. Update then runs a four-state fade loop: hold while
 * opaque, call NextSplash to swap the sprite, fade to transparent, hold, fade back to opaque and
 * repeat. The first state is OPAQUE, the enum's default value, so the first hold leads straight to
 * splash 0.
 */
using UnityEngine;
using System.Xml;

public class SplashController : MonoBehaviour
{
	public GameObject blackOutSprite;
	public TextAsset levelsXML;
	public GameObject splash;

	/// <summary>
	/// Left at its default, OPAQUE, so no setup is needed before the first Update.
	/// </summary>
	private BlackOutState _state;
	private SpriteRenderer blackOutRenderer;
	Color _color;
	private float _holdTimer;
	public float fadeMultiplier = 1f;
	public float holdDuration = 1f;
	private bool _loadedCorrectly = true;
	
	private int _splashIndex;

	enum BlackOutState
	{
		OPAQUE,
		TO_OPAQUE,
		TRANSPARENT,
		TO_TRANSPARENT
	}
	
	// Use this for initialization
	void Start ()
	{
		StateManager.Load();
		AdsManager.Setup();

		if (blackOutSprite != null) {
			blackOutRenderer = blackOutSprite.GetComponent<SpriteRenderer>();
			if(blackOutRenderer) {
				_color = blackOutRenderer.material.color;
			}
		} 


		if( blackOutSprite == null ||
		    blackOutRenderer == null)
		{
			Debug.LogError("The blackOutSprite object needs to be set, or needs a sprite renderer attached.");
			_loadedCorrectly = false;
		}

		if( splash == null ||
		   	splash.renderer == null)
		{
			Debug.LogError("The splash object needs to be set, or needs a renderer attached.");
			_loadedCorrectly = false;
		}

		if(levelsXML == null)
		{
			Debug.LogWarning("There should be levelsXML(TextAsset) set in the SplashController, the SplashController checks to see if ads are enabled as per Jordan's request in the level data xml.");
		}
		else
		{			
			//Load the XML levelData into an XMLDocument class.
			XmlDocument levelsXMLData = new XmlDocument();
			levelsXMLData.LoadXml(levelsXML.ToString());
		}
	}

	// Update is called once per frame
	void Update()
	{
		// When Start found a missing object, no fading runs; the main menu is loaded from this
		// frame instead.
		if(_loadedCorrectly == false)
		{
			Application.LoadLevel("MainMenu");
			return;
		}

		switch (_state) {
			case BlackOutState.TO_OPAQUE:
				// Alpha changes by fadeMultiplier per second; with 1 a full fade takes about one
				// second, with 2 about half a second.
				_color.a += Time.deltaTime * fadeMultiplier;
				blackOutRenderer.material.color = _color;
				if(_color.a >= 1.0f) {
					_state = BlackOutState.OPAQUE;
					_holdTimer = holdDuration;
				}
				break;
			case BlackOutState.TO_TRANSPARENT:
				_color.a -= Time.deltaTime * fadeMultiplier;
				blackOutRenderer.material.color = _color;
				if(_color.a <= 0.0f) {
					_state = BlackOutState.TRANSPARENT;
					_holdTimer = holdDuration;
				}
				break;
			case BlackOutState.OPAQUE:
				_holdTimer -= Time.deltaTime;
				if(_holdTimer < 0f) {
					NextSplash();
				}
				break;
			case BlackOutState.TRANSPARENT:
				_holdTimer -= Time.deltaTime;
				if(_holdTimer < 0f) {
					_state = BlackOutState.TO_OPAQUE;
				}
				break;
			default:
				break;
		}
	}

	void NextSplash() {
		// Sprites are looked up as ui_splash_0, ui_splash_1 and so on; the first index with no
		// sprite ends the series.
		string path = "Splash/ui_splash_" + _splashIndex;
		var sprite = Resources.Load<Sprite>(path);
		_splashIndex += 1;

		if( sprite) {
			splash.GetComponent<SpriteRenderer>().sprite = sprite;
			_state = BlackOutState.TO_TRANSPARENT;
		}
		else {
			SceneLoader.instance.LoadLevel("MainMenu", 0.333f);
			// Disabling the component stops Update, so the main menu load is not requested again
			// on later frames.
			enabled = false;
		}
	}
}
