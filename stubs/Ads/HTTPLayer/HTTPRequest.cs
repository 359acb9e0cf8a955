// Stand-in for the Unity Ads SDK's HTTP request: a method and a URL.
namespace UnityEngine.Advertisements.HTTPLayer
{
	internal class HTTPRequest
	{
		public string method;
		public string url;

		public HTTPRequest(string method, string url)
		{
			this.method = method;
			this.url = url;
		}
	}
}
