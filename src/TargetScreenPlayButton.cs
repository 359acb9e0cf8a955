/*
 * Clicking this object asks SceneLoader to load FullscreenAdScreen, passing 0.333f.
 */
using UnityEngine;

public class TargetScreenPlayButton : MonoBehaviour
{
	void OnMouseDown()
	{
		SceneLoader.instance.LoadLevel("FullscreenAdScreen", 0.333f);
	}
}
