// Stand-in for the Unity Ads SDK's retrying request: sends with HttpClient and, after a failure,
// waits each delay in turn (capped at maxDelay seconds of game time) and tries again.
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Advertisements.HTTPLayer
{
	internal class RetryRequest
	{
		private static HttpClient httpClient = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

		private int[] delays;
		private int maxDelay;
		private HTTPRequest request;

		public RetryRequest(int[] delays, int maxDelay, HTTPRequest request)
		{
			this.delays = delays;
			this.maxDelay = maxDelay;
			this.request = request;
		}

		public void execute(Action<HTTPResponse> callback)
		{
			AdsRunner.Get().StartCoroutine(Run(callback));
		}

		private IEnumerator Run(Action<HTTPResponse> callback)
		{
			int attempt = 0;
			while (true)
			{
				Task<HttpResponseMessage> task = httpClient.SendAsync(new HttpRequestMessage(new HttpMethod(request.method), request.url));
				// The answer arrives on the next frame.
				yield return null;
				HTTPResponse response = Collect(task);
				if (!response.error || attempt >= delays.Length)
				{
					callback(response);
					yield break;
				}
				yield return new WaitForSeconds(Math.Min(delays[attempt], maxDelay));
				attempt++;
			}
		}

		// Waits up to 10 s for the sent request and turns its outcome into a response.
		private HTTPResponse Collect(Task<HttpResponseMessage> task)
		{
			HTTPResponse response = new HTTPResponse();
			response.url = request.url;
			try
			{
				if (!task.Wait(10000))
				{
					response.error = true;
					response.errorMsg = "Request timed out";
					return response;
				}
				HttpResponseMessage message = task.Result;
				response.data = message.Content.ReadAsByteArrayAsync().Result;
				response.dataLength = response.data.Length;
				if (!message.IsSuccessStatusCode)
				{
					response.error = true;
					response.errorMsg = (int)message.StatusCode + " " + message.ReasonPhrase;
				}
			}
			catch (AggregateException e)
			{
				response.error = true;
				response.errorMsg = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			return response;
		}
	}
}
