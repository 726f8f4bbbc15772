// The campaign's bosses: each world's last level, its boss and the wave that brings the boss in.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The world's last level, the boss's arena (versus skips it).</summary>
		static LevelManager.LevelSettings BossLevel(GamePrefabs prefabs, int world)
		{
			return new LevelManager.LevelSettings { LevelObject = GameArena(prefabs, world, 3, GameLayout.Floor, l => { }), IsBossLevel = true };
		}

		/// <summary>The boss level's waves, made under holder (EnemyManager.LevelWaves of the boss level).</summary>
		static void BossWaves(GamePrefabs prefabs, int world, Transform holder)
		{
		}
	}
}
