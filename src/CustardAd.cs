/*
 * Show and Hide toggle the whole object; releasing the mouse over it opens url when one is set.
 */
using UnityEngine;

public class CustardAd : MonoBehaviour 
{
	public string url;

	void Start () 
	{
	
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);	
	}

	void OnMouseUp()
	{
		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}
}
