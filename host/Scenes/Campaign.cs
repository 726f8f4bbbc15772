// The campaign's enemies: the enemy prefabs and the waves of each campaign level, under EnemyManager.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The enemy waves of campaign level `level` of the world, made under holder (EnemyManager.LevelWaves[level]).</summary>
		static void CampaignWaves(GamePrefabs prefabs, int world, int level, Transform holder)
		{
		}
	}
}
