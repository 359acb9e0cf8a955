// Stand-in helper for the ad SDKs (Unity Ads and Google Mobile Ads): a hidden object that runs
// their callbacks on a later frame and hosts their coroutines, as the real services deliver them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	internal class AdsRunner : MonoBehaviour
	{
		private static AdsRunner instance;

		// Each action with the frame it was queued in; it runs in the first Update after that frame.
		private List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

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
			Get().queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		void Update()
		{
			int i = 0;
			while (i < queue.Count)
			{
				if (queue[i].Key < Time.frameCount)
				{
					Action action = queue[i].Value;
					queue.RemoveAt(i);
					action();
				}
				else
				{
					i++;
				}
			}
		}
	}
}
