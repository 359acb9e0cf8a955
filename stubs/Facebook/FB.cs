// Stand-in for the Facebook SDK's static entry point: Init creates the platform loader, whose Start
// on the next frame hands over the platform object that the other calls go to.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public static class FB
{
	private static IFacebook facebook;
	private static InitDelegate onInitComplete;

	public static bool IsLoggedIn
	{
		get { return facebook != null && facebook.IsLoggedIn; }
	}

	public static string AccessToken
	{
		get { return facebook != null ? facebook.AccessToken : ""; }
	}

	public static void Init(InitDelegate onInitComplete)
	{
		FB.onInitComplete = onInitComplete;
		FBComponentFactory.GetComponent<IOSFacebookLoader>();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		if (facebook == null)
		{
			Debug.LogError("FB.Login called before FB.Init completed");
			return;
		}
		facebook.Login(scope, callback);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		if (facebook == null)
		{
			Debug.LogError("FB.AppRequest called before FB.Init completed");
			return;
		}
		facebook.AppRequest(message, to, filters, excludeIds, maxRecipients, data, title, callback);
	}

	public abstract class CompiledFacebookLoader : MonoBehaviour
	{
		protected abstract IFacebook fb { get; }

		void Start()
		{
			facebook = fb;
			facebook.Init(onInitComplete);
			Destroy(this);
		}
	}
}
