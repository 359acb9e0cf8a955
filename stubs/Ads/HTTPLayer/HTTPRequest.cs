// Stand-in for the Unity Ads SDK's HTTP request: a method, a URL and, for a POST, a text payload.
namespace UnityEngine.Advertisements.HTTPLayer
{
	internal class HTTPRequest
	{
		public string method;
		public string url;
		public string payload;

		public HTTPRequest(string method, string url)
		{
			this.method = method;
			this.url = url;
		}
	}
}
