// The GameScene_N scenes (one per world): made in two parts, the prefabs first, then the scene that uses them.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void GameScene(int world)
		{
			GamePrefabs prefabs = new GamePrefabs();
			MakeGamePrefabs(prefabs, world);
			MakeGameScene(prefabs, world);
		}
	}
}
