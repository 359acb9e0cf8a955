/*
 * Fades between scenes through a blackout sprite whose alpha rises to 1 before the named level
 * loads and falls back to 0 once the new scene hands over its objects. LoadLevel only records the
 * target and starts the fade out; Update does the fading and the switch, and does nothing until
 * OnNewSceneLoaded has supplied a blackout with a SpriteRenderer. The state, target and colour are
 * static, so the fully black colour reached before loading carries into the next scene.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour
{
	private enum SceneLoaderState { FADE_SCENE_OUT, FADE_SCENE_IN, NONE }
	public static SceneLoader instance = null;

	private static GameObject _blackOut;
	private static GameObject _loadingStar;
	private static GameObject _loadingText;
	private static SpriteRenderer _blackOutRenderer;
	private static SpriteRenderer _loadingStarRenderer;
	private static SceneLoaderState _state = SceneLoader.SceneLoaderState.NONE;
	private static string _levelToLoad = string.Empty;
	private static Color _color;
	private static float _fadeDuration = 0.333f;

	public static void OnNewSceneLoaded(GameObject blackOut, GameObject loadingStar, GameObject loadingText)
	{
		_blackOut = blackOut;
		_loadingStar = loadingStar;
		_loadingText = loadingText;
		if (_blackOut != null)
		{
			_blackOut.SetActive (true);
			_loadingStar.SetActive (true);
			_loadingText.SetActive (true);
			_blackOut.transform.localScale = new Vector3(25,25,1);
			_blackOutRenderer = _blackOut.GetComponent<SpriteRenderer>();
			_blackOutRenderer.color = _color;

			_loadingStarRenderer = _loadingStar.GetComponent<SpriteRenderer>();
		}
		_state = SceneLoaderState.FADE_SCENE_IN;
	}

	void Update()
	{
		if (_blackOut == null || _blackOutRenderer == null)
		{
			return;
		}

		// During a framerate hitch the delta time can be much longer.  This doesn't 
		// matter with normal behaviour, but can cause issues with menu fading.  
		// So, clamp the deltatime delay to a max equal to say 25 fps.
		float deltaTime = Time.deltaTime;
		// Example: a 0.1 s hitch is cut to 0.04 s, so with a 0.333 s fade alpha moves about 0.12
		// that frame instead of 0.3.
		float limitDeltaTime = 0.04f; // 25 fps
		if (deltaTime > limitDeltaTime)
		{
			deltaTime = limitDeltaTime;
		}

		switch (_state)
		{
		case SceneLoaderState.FADE_SCENE_IN:
		{
			// Fading out to the scene.
			_color.a -= deltaTime / _fadeDuration;
			_color.a = Mathf.Max(0f, _color.a);
			_blackOutRenderer.color = _color;

			// The loading star shrinks with the blackout: at alpha 1 its scale is 0.2, or 0.132 on
			// Map, WinScreen and LoseScreen.
			float scale = _color.a * 0.2f;
			float starScale = scale;
			if (Application.loadedLevelName == "Map" || Application.loadedLevelName == "WinScreen" 
			    || Application.loadedLevelName == "LoseScreen")
			{
				starScale = scale * 0.66f;
			}
			_loadingStarRenderer.transform.localScale = new Vector3(starScale, starScale, starScale);
			// Once clear, the overlay objects are deactivated so they stop covering the scene
			// until the next LoadLevel turns them back on.
			if (_color.a <= 0f) {
				_state = SceneLoaderState.NONE;
				_blackOut.SetActive(false);
				_loadingStar.SetActive(false);
				_loadingText.SetActive(false);
			}
		}
			break;

		case SceneLoaderState.FADE_SCENE_OUT:
			{
				// Fading the scene out to black.
				_color.a += deltaTime / _fadeDuration;
				_color.a = Mathf.Min(1f, _color.a);
				_blackOutRenderer.color = _color;
				float scale = _color.a * 0.2f;
				float starScale = scale;
				if (Application.loadedLevelName == "Map" || Application.loadedLevelName == "WinScreen" 
				    || Application.loadedLevelName == "LoseScreen")
				{
					starScale = scale * 0.66f;
				}
				_loadingStarRenderer.transform.localScale = new Vector3(starScale, starScale, starScale);

				if (_color.a >= 1f)
				{
					_state = SceneLoaderState.NONE;
					// Alpha stays at 1 here, and the static _color is what OnNewSceneLoaded
					// applies, so the new scene opens fully black before fading in.
					Application.LoadLevel(_levelToLoad);
					_levelToLoad = string.Empty;
				}
			}
			break;
		}
	}

	IEnumerator LoadLevel()
	{
		AsyncOperation op = Application.LoadLevelAsync(_levelToLoad);
		yield return op;
	}

	public void LoadLevel(string name, float fadeDuration = 0.333f)
	{
		_fadeDuration = fadeDuration;
		_levelToLoad = name;
		_state = SceneLoaderState.FADE_SCENE_OUT;
		if (_blackOut)
		{
			_blackOut.SetActive(true);
		}
		if (_loadingStar)
		{
			_loadingStar.SetActive(true);
		}
		if (_loadingText)
		{
			_loadingText.SetActive(true);
		}
	}
}
