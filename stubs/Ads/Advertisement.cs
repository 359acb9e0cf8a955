// Stand-in for the Unity Ads SDK: ads are ready from the frame after Initialize, and a shown ad
// reports its result to the caller on the next frame.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		// Stand-in test setting: the result every shown ad reports. Only tests change it.
		public static ShowResult nextResult = ShowResult.Finished;

		internal static DeviceInfoPlatform deviceInfo;

		private static bool initialized = false;
		private static int initializedFrame = 0;

		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode)
		{
			if (initialized)
			{
				return;
			}
			initialized = true;
			initializedFrame = Time.frameCount;
			deviceInfo = new DeviceInfoEditor();
		}

		public static bool isReady(string zoneId)
		{
			return initialized && Time.frameCount > initializedFrame;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			ShowResult result = isReady(zoneId) ? nextResult : ShowResult.Failed;
			AdsRunner.Later(delegate
			{
				if (options != null && options.resultCallback != null)
				{
					options.resultCallback(result);
				}
			});
		}
	}

	internal abstract class DeviceInfoPlatform
	{
		public abstract string name();
	}
}
