// Stand-in helper for the ad SDKs (Unity Ads and Google Mobile Ads): a hidden object that runs
// their callbacks on a later frame and hosts their coroutines, as the real services deliver them.
using System;
using System.Collections;

namespace UnityEngine.Advertisements
{
	internal class AdsRunner : MonoBehaviour
	{
		private static AdsRunner instance;

		public static AdsRunner Get()
		{
			if (instance == null)
			{
				GameObject runnerObject = new GameObject("AdsStandInRunner");
				DontDestroyOnLoad(runnerObject);
				instance = runnerObject.AddComponent<AdsRunner>();
			}
			return instance;
		}

		public static void Later(Action action)
		{
			Get().StartCoroutine(NextFrame(action));
		}

		private static IEnumerator NextFrame(Action action)
		{
			yield return null;
			action();
		}
	}
}
