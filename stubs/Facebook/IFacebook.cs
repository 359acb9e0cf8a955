// Stand-in for the Facebook SDK's delegates and platform interface (only what FB calls).
using System.Collections.Generic;

namespace Facebook
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate(FBResult result);

	public interface IFacebook
	{
		bool IsLoggedIn { get; }
		string AccessToken { get; }
		void Init(InitDelegate onInitComplete);
		void Login(string scope, FacebookDelegate callback);
		void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback);
	}
}
