/*
 * Performs one HTTP call per throwaway GameObject, using Unity's WWW inside a coroutine. Create
 * builds the object and Init serializes any data into a UTF-8 JSON body. AddParameter queues query
 * pairs, and Load appends them, using POST when a body exists and GET otherwise. On completion the
 * callback receives a CustardFaceEvent holding either the response text or the error, and the
 * object then destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public class WebAPIRequest : MonoBehaviour {
	public delegate void WebAPIRequestCallback(CustardFaceEvent e);
	public object jsonResult;
	private WebAPIRequestCallback _callback;
	private List<KeyValuePair<string, string>> _params;
	private string _url;
	private List<byte> _postData;
	private CustardFaceEvent _e;
	private WWW _wwwRequest;
	private Dictionary<string, string> _headers;

	public WebAPIRequest(){
	}

	public static WebAPIRequest Create(string url, WebAPIRequestCallback callback, object data = null) {
		GameObject gameObject = new GameObject ("WebAPIRequest");
		// Kept across scene loads so that a scene change does not end the coroutine before the
		// callback runs.
		DontDestroyOnLoad (gameObject);
		WebAPIRequest webAPI = gameObject.AddComponent<WebAPIRequest> ();
		webAPI.Init (url, callback, data);

		return webAPI;
	}

	private void Init(string url, WebAPIRequestCallback callback, object data){
		// A callback is required because FinishLoad invokes it unconditionally.
		if (callback == null)
			throw new Exception ("Can't have a null callback on a WebAPIRequest");


		string postData = null;
		if (data != null) {
			postData = Json.Serialize (data);
		}

		_headers = new Dictionary<string, string> ();
		_headers.Add ("Content-Type", "application/json");
		_headers.Add ("Accept", "application/json");
		_params = new List<KeyValuePair<string, string>> ();
		_callback = callback;
		_url = url;
		_postData = new List<byte> ();
		// A null or empty payload adds nothing, which leaves the body empty so that Load falls
		// back to GET.
		AddData (postData);
	}

	public void Load(){
		// Parameters must be added before this point, because the query string is appended here; a
		// second Load call would append it again.
		_url += GetUrlVariables ();
		Debug.Log ("loading: " + _url);
		if (_postData.Count > 0) {

			StartCoroutine (DoLoadPost());
		} else {
			StartCoroutine(DoLoadGet());
		}
	}

	IEnumerator DoLoadGet(){
		// The event starts as a success with an empty error, and only a non-empty WWW error turns
		// it into a failure.
		_e = new CustardFaceEvent (true, string.Empty, null);
		_wwwRequest = new WWW (_url);
		yield return _wwwRequest;

		if (!string.IsNullOrEmpty (_wwwRequest.error)) {
			_e.error = _wwwRequest.error;
			_e.success = false;
			FinishLoad();
		}else{
			_e.data = _wwwRequest.text;
			FinishLoad();
		}

	}

	IEnumerator DoLoadPost(){
		_e = new CustardFaceEvent (true, string.Empty, null);
		// Only POST sends the JSON headers; the GET branch passes none.
		_wwwRequest = new WWW (_url, _postData.ToArray(), _headers);
		yield return _wwwRequest;

		if (!string.IsNullOrEmpty (_wwwRequest.error)) {
			_e.error = _wwwRequest.error;
			_e.success = false;
			FinishLoad();
		} else {
			_e.data = _wwwRequest.text;
			FinishLoad();
		}
	}

	private void FinishLoad(){
		_callback (_e);
		// Destroying the host object ends this request, so each instance serves a single Load.
		Destroy (gameObject);
	}

	private void AddData(string data){
		if (String.IsNullOrEmpty(data)) {
			return;
		}

		byte[] postToAdd = System.Text.Encoding.UTF8.GetBytes(data);
		_postData.AddRange (postToAdd);
	}

	public void AddParameter(string key, string value) {
		_params.Add (new KeyValuePair<string, string>(key, value));
	}

	/// <summary>
	/// For example, the pairs (registrationId, 42) and (level, 7) give
	/// "?registrationId=42&amp;level=7", with every key and value escaped. An empty list gives an
	/// empty string.
	/// </summary>
	private string GetUrlVariables() {
		if (_params.Count > 0) {
			string result = "?";
			for (int i=0; i<_params.Count; i++) {
				if(i > 0)
					result += "&";
				result += WWW.EscapeURL(_params[i].Key) + "=" + WWW.EscapeURL(_params[i].Value);
			}
			return result;
		} else
			return String.Empty;
	}
}
