/*
 * Keeps the orthographic camera's size equal to the screen's height-to-width ratio times size,
 * both in play and, through ExecuteInEditMode, in the editor. On start it also gives SceneLoader
 * its scene-loading overlay objects.
 */
using UnityEngine;
using AppBody;
using GoogleMobileAds.Api;

[ExecuteInEditMode]
public class GameBoardCamera : MonoBehaviour
{
	public GameObject blackOut;
	public GameObject loadingStar;
	public GameObject loadingText;
	public SocialCongratsController congratsOverlay;

	public static SceneLoader sceneLoader = null;
	
	public static float sessionTime = 0;
	public static float sessionTimeTotal = 0;
	public float size = 5f;

	void Start()
	{
		SceneLoader.instance = gameObject.GetComponent<SceneLoader>();
		
		SceneLoader.OnNewSceneLoaded(blackOut, loadingStar, loadingText);
		
		if (size == 0)
		{
			Debug.LogError("size cannot be 0");
		}

		// For example, 1920 by 1080 pixels with size 5 gives about 1.78 * 5, or 8.9.
		float cameraSize = camera.pixelHeight / camera.pixelWidth;

		camera.orthographicSize = cameraSize * size;
	}

	
	void FacebookInitCallback()
	{
		Debug.Log ("Facebook initialized.");
	}
	
	void Update()
    {
		float cameraSize = camera.pixelHeight / camera.pixelWidth;

		if (!Mathf.Approximately(camera.orthographicSize, cameraSize * size))
		{
			camera.orthographicSize = cameraSize * size;
		}
    }
}
