/*
 * Holds one HTTP result: URL, body bytes and their length, error flag and message, headers and
 * etag.
 */
using System.Collections.Generic;


namespace UnityEngine.Advertisements.HTTPLayer {
	internal class HTTPResponse {
	
		public string url;
		public byte[] data;
		public int dataLength;
		public bool error;
		public string errorMsg;
		public Dictionary<string,string> headers;
		public string etag;
	}
}
