// Stand-in for the Unity 4 engine: WWW does real HTTP through HttpClient, sent to the base URL set
// in EngineHost.webRedirect (path and query kept); and AndroidJavaClass/AndroidJavaObject, a device
// stand-in that answers the calls AdsManager makes.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		private static HttpClient _client = new HttpClient();
		private Task<HttpResponseMessage> _request;
		private bool _done;
		private byte[] _bytes = new byte[0];
		private string _error;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			string target = url;
			if (!string.IsNullOrEmpty(EngineHost.webRedirect))
				target = EngineHost.webRedirect.TrimEnd('/') + new Uri(url).PathAndQuery;
			HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (postData != null)
				message.Content = new ByteArrayContent(postData);
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (header.Key == "Content-Type" && message.Content != null)
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					else
						message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			_request = _client.SendAsync(message);
		}

		public string url { get; private set; }
		public byte[] bytes { get { WaitUntilDone(); return _bytes; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		/// <summary>Empty on success; the network failure, or the status such as "404 Not Found".</summary>
		public string error { get { WaitUntilDone(); return _error; } }

		internal void WaitUntilDone()
		{
			if (_done)
				return;
			_done = true;
			try
			{
				HttpResponseMessage response = _request.Result;
				_bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode)
					_error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (AggregateException e)
			{
				_error = e.InnerException.Message;
			}
		}

		public void LoadImageIntoTexture(Texture2D texture)
		{
			// Only the width and height are set, read from a PNG header; Unity also decodes the
			// pixels and reads JPG files too, which in this stub come out 8x8.
			Texture2D decoded = DecodeSize(bytes);
			texture.width = decoded.width;
			texture.height = decoded.height;
		}

		/// <summary>The size a PNG's header gives; anything else is 8x8, as Unity shows a bad image.</summary>
		internal static Texture2D DecodeSize(byte[] data)
		{
			if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				return new Texture2D(ReadInt(data, 16), ReadInt(data, 20));
			return new Texture2D(8, 8);
		}

		private static int ReadInt(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}

	public class AndroidJavaObject
	{
		protected string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		/// <summary>The device: package "com.melvelor.pop", installed by the package named in the
		/// setting POP_INSTALLER (none by default), no other package installed, no content provider.</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			object result = null;
			switch (className + "." + methodName)
			{
				case "Activity.getPackageManager": result = new AndroidJavaObject("PackageManager"); break;
				case "Activity.getContentResolver": result = new AndroidJavaObject("ContentResolver"); break;
				case "Activity.getPackageName": result = "com.melvelor.pop"; break;
				case "PackageManager.getInstallerPackageName":
					string installer = Environment.GetEnvironmentVariable("POP_INSTALLER");
					result = (string)args[0] == "com.melvelor.pop" && !string.IsNullOrEmpty(installer) ? installer : null;
					break;
				case "PackageManager.getPackageInfo":
					if ((string)args[0] != "com.melvelor.pop")
						throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
					result = new AndroidJavaObject("PackageInfo");
					break;
				case "ContentResolver.query": result = null; break;
				// Any other call throws in this stub, while Unity passes it on to Java.
				default: throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
			}
			return (T)result;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return (T)(object)new AndroidJavaObject("Activity");
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (className == "android.net.Uri" && methodName == "parse")
				return (T)(object)new AndroidJavaObject("Uri");
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		}
	}

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}
}
