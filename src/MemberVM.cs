/*
 * Holds one social member read from a dictionary, with a shortened display name and a profile
 * texture filled in from a picture-load event. PhotoURL builds the Graph API picture address at
 * PROFILE_SIZE width and height.
 */
using System.Collections.Generic;
using UnityEngine;

public class MemberVM {
	public const int PROFILE_SIZE = 160;

	public string socialId;
	public string name;
	public string currentLevelName;
	public Texture2D profileImage;
	private string _displayName;
	public ImageRequest.ImageRetrievedCallback PictureLoadedCallback;

	public MemberVM(){
	}

	public MemberVM(Dictionary<string, object> dictionary){
		name = GetString (dictionary, "name");
		socialId = GetString(dictionary, "socialId");
		currentLevelName = GetString(dictionary, "currentLevelName");
		_displayName = CreateDisplayName ();
}

	private string GetString(Dictionary<string, object> dictionary, string key) {
		object result;
		if(dictionary.TryGetValue(key, out result)){
			return result as string;
		}
		return null;
	}

	public string PhotoURL(){
		return "https://graph.facebook.com/" + socialId + "/picture?width=" + PROFILE_SIZE + "&height=" + PROFILE_SIZE;
	}

	/// <summary>
	/// CreateDisplayName never returns null, so the first result stays cached and later changes to
	/// name are not picked up.
	/// </summary>
	public string DisplayName(){
		if (_displayName != null)
			return _displayName;
		_displayName = CreateDisplayName ();
		return _displayName;
	}

	/// <summary>
	/// For example, "Ann Marie Lee" splits into three parts and gives "Ann L.". A name with no
	/// space, or one ending in a space so that the last part is empty, comes back unchanged. A null
	/// name gives an empty string.
	/// </summary>
	private string CreateDisplayName() {

		if (name != null) {
			if (name.IndexOf(' ') != -1) {

				string[] splitName = name.Split (' ');
				string firstName = splitName [0];
				string lastName = splitName [splitName.Length - 1];
				if (lastName.Length > 0) {
					string lastNameInitial = lastName.Substring (0, 1);
					return firstName + " " + lastNameInitial + ".";
				}
			}
			return name;
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Only the first successful texture is kept; later successes are ignored and failures are
	/// logged. PictureLoadedCallback receives the event in every case.
	/// </summary>
	public void OnProfilePictureLoaded(CustardFaceEvent e) {
		if (e.success && profileImage == null) {
			Debug.Log ("loading profile succeeded");
			profileImage = e.data as Texture2D;
		} else if(!e.success){
			Debug.Log("loading profile failed: " + e.error);
		}

		if (PictureLoadedCallback != null)
			PictureLoadedCallback (e);
	}
}
