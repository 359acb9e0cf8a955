using UnityEngine;

namespace Pop.Host
{
	public static partial class Scenes
	{
		private static void TutorialScreen() { Common(); }
		private static void GameBoard() { Common(); }
		private static void WinScreen() { Common(); }
		private static void LoseScreen() { Common(); }
	}
}
