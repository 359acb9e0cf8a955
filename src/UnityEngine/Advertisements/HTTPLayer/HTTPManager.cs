/*
 * Sends an HTTP request through RetryRequest with per-retry delays and a maximum delay; the second
 * overload builds equal delays.
 */
using System;

namespace UnityEngine.Advertisements.HTTPLayer {
	

	internal class HTTPManager {

		public static void sendRequest(HTTPRequest request, Action<HTTPResponse> callback, int[] delays, int maxDelay) {
			RetryRequest retryRequest = new RetryRequest(delays, maxDelay, request);
			retryRequest.execute(callback);
		}
		
		public static void sendRequest(HTTPRequest request, Action<HTTPResponse> callback, int retries, int delay, int maxDelay) {
			// For example, retries 3 and delay 5 give {5, 5, 5}.
			int[] delays = new int[retries];
			
			for(int i = 0; i < retries; i++) {
				delays[i] = delay;
			}
			
			sendRequest(request, callback, delays, maxDelay);
		}
	}
}
