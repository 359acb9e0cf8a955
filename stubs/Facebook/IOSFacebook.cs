// Stand-in for the Facebook SDK's platform object: signs in a seeded user of the server stand-in
// (the one named by the environment variable POP_FB_USER) and answers the request dialog.
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public class IOSFacebook : MonoBehaviour, IFacebook
	{
		private const string graphUrl = "https://graph.facebook.com";

		private bool isLoggedIn = false;
		private string accessToken = "";
		private int requestCount = 0;

		public bool IsLoggedIn
		{
			get { return isLoggedIn; }
		}

		public string AccessToken
		{
			get { return accessToken; }
		}

		public void Init(InitDelegate onInitComplete)
		{
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public void Login(string scope, FacebookDelegate callback)
		{
			StartCoroutine(LoginRoutine(callback));
		}

		private IEnumerator LoginRoutine(FacebookDelegate callback)
		{
			string user = Environment.GetEnvironmentVariable("POP_FB_USER") ?? "";
			WWW www = new WWW(graphUrl + "/oauth/login?user=" + Uri.EscapeDataString(user));
			yield return www;

			string error = www.error;
			string token = null;
			if (string.IsNullOrEmpty(error))
			{
				token = Field(Json.Deserialize(www.text), "access_token") as string;
				if (string.IsNullOrEmpty(token))
				{
					error = "Login response has no access token";
				}
			}

			FBResult result;
			if (string.IsNullOrEmpty(error))
			{
				isLoggedIn = true;
				accessToken = token;
				result = new FBResult(www.text);
			}
			else
			{
				isLoggedIn = false;
				accessToken = "";
				result = new FBResult(www.text, error);
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		public void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
		{
			StartCoroutine(AppRequestRoutine(to, callback));
		}

		// The dialog selects the given recipients, or else every friend of the signed-in user.
		private IEnumerator AppRequestRoutine(string[] to, FacebookDelegate callback)
		{
			// The answer never arrives in the frame of the call.
			yield return null;
			List<object> selected = new List<object>();
			string error = null;
			if (!isLoggedIn)
			{
				error = "Not logged in";
			}
			else if (to != null)
			{
				selected.AddRange(to);
			}
			else
			{
				string url = graphUrl + "/me/friends?limit=1000&fields=id,name&access_token=" + Uri.EscapeDataString(accessToken);
				while (url != null)
				{
					WWW www = new WWW(url);
					yield return www;
					url = null;
					if (!string.IsNullOrEmpty(www.error))
					{
						error = www.error;
						break;
					}
					object page = Json.Deserialize(www.text);
					List<object> friends = Field(page, "data") as List<object>;
					if (friends == null)
					{
						error = "Friends response has no data";
						break;
					}
					foreach (object friend in friends)
					{
						selected.Add(Field(friend, "id"));
					}
					if (friends.Count > 0)
					{
						url = Field(Field(page, "paging"), "next") as string;
					}
				}
			}

			FBResult result;
			if (error != null)
			{
				result = new FBResult("{\"cancelled\":true}", error);
			}
			else if (selected.Count == 0)
			{
				// Nobody to send to: the only way out of the dialog is to cancel it.
				result = new FBResult("{\"cancelled\":true}");
			}
			else
			{
				requestCount++;
				Dictionary<string, object> reply = new Dictionary<string, object>();
				reply["request"] = requestCount.ToString();
				reply["to"] = selected;
				result = new FBResult(Json.Serialize(reply));
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		// The named member of a parsed JSON object, or null.
		private static object Field(object json, string name)
		{
			Dictionary<string, object> dictionary = json as Dictionary<string, object>;
			object value;
			if (dictionary != null && dictionary.TryGetValue(name, out value))
			{
				return value;
			}
			return null;
		}
	}
}
