using UnityEngine;

namespace Pop.Host
{
	public static partial class Scenes
	{
		private static void Map() { Common(); }
		private static void TargetScreen() { Common(); }
		private static void FullscreenAdScreen() { Common(); }
		private static void Settings() { Common(); }
		private static void NoAds() { Common(); }
		private static void PowerUpUnlocked() { Common(); }
		private static void GA_Example() { Common(); }
		private static void CustardFaceTester() { Common(); }
	}
}
