/*
 * Carries the six registration fields between JSON text and a dictionary. The string constructor
 * parses JSON with MiniJSON, and ToDictionary writes all six keys back out. This lets the object
 * round-trip through PlayerPrefs and server replies.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public class RegistrationVM
	{
	public string registrationId;
	public string memberId;
	public string gameId;
	public string socialId;
	public string accessToken;
	public string memberName;

	public RegistrationVM(){
	}

	public RegistrationVM(string str){
		// Null or empty input, such as a missing PlayerPrefs entry, leaves every field null.
		if (String.IsNullOrEmpty (str)) {
			return;
		}


		Dictionary<string, object> d = Json.Deserialize (str) as Dictionary<string, object>;
		// Input that is not a JSON object also leaves every field null, and a key whose value is
		// not a string reads as null.
		if (d != null) {
			registrationId = GetString(d, "registrationId");
			memberId = GetString(d, "memberId");
			gameId = GetString(d, "gameId");
			accessToken = GetString(d, "accessToken");
			socialId = GetString(d, "socialId");
			memberName = GetString(d, "memberName");
		}
	}

	private string GetString(Dictionary<string, object> dictionary, string key) {
		object result;
		if(dictionary.TryGetValue(key, out result)){
			return result as string;
		}
		return null;
	}

	/// <summary>
	/// Null fields are still written, so all six keys are always present in the result.
	/// </summary>
	public Dictionary<string, object> ToDictionary(){
		Dictionary<string, object> d = new Dictionary<string, object>();
		d["registrationId"] = registrationId;
		d["memberId"] = memberId;
		d["gameId"] = gameId;
		d["accessToken"] = accessToken;
		d["socialId"] = socialId;
		d["memberName"] = memberName;
		return d;
	}
}
