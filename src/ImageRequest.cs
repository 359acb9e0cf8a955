/*
 * Downloads one image into a Texture2D from a throwaway GameObject. Create builds the object and
 * stores the settings, and Load starts the coroutine. The coroutine calls back once, then destroys
 * its own GameObject.
 */
using UnityEngine;
using System.Collections;

public class ImageRequest : MonoBehaviour
{	
	public delegate void ImageRetrievedCallback(CustardFaceEvent e);
	
	private ImageRetrievedCallback _onImageRetrieved;
	private string _url;
	private Texture2D _texture;
	private int _width;
	private int _height;

	public ImageRequest()
	{
	}
	
	public static ImageRequest Create(string url, ImageRetrievedCallback onImageRetrieved, int width, int height)
	{
		GameObject request = new GameObject("ImageRequest");
		// Kept across scene loads so the download and its callback survive a level change.
		DontDestroyOnLoad(request);
		ImageRequest imageRequest = request.AddComponent<ImageRequest>();
		imageRequest.Init(url, onImageRetrieved, width, height);
		
		return imageRequest;
	}
	
	private void Init(string url, ImageRetrievedCallback onImageRetrieved, int width, int height)
	{
		_onImageRetrieved = onImageRetrieved;
		_url = url;
		_width = width;
		_height = height;
	}
	
	public void Load()
	{	
		print("loading image from: " + _url);
		StartCoroutine(DoLoad());
	}
	
	IEnumerator DoLoad()
	{
		_texture = new Texture2D(_width, _height, TextureFormat.RGB24, false);
		CustardFaceEvent e = new CustardFaceEvent(true);
		
		WWW wwwRequest = new WWW(_url);
		yield return wwwRequest;

		if (string.IsNullOrEmpty(wwwRequest.error))
		{
			wwwRequest.LoadImageIntoTexture(_texture);
			e.data = _texture;
		}
		else  
		{
			// On failure the texture is destroyed and the event carries only the error. On
			// success, its data is the filled texture.
			e.error = wwwRequest.error;
			e.success = false;
			Destroy(_texture);
		}
		
		_onImageRetrieved(e);
		
		Destroy(this.gameObject);
	}
}
