// The game's achievements: each name is both the Steam achievement's API name and the SavesManager key under which
// MySteamManager keeps its counter; the thresholds are the counts at which an achievement is gained.
public static class AchievementsList
{
	// Achievement names
	public const string KILLS_100 = "KILLS_100";
	/// <summary>
	/// Each value spells its own identifier, and Steam and the save keys see the string, not the
	/// identifier: renaming a constant changes nothing stored, but editing its text starts a fresh
	/// counter under a new key.
	/// </summary>
	public const string KILLS_500 = "KILLS_500";
	public const string KILLS_1000 = "KILLS_1000";
	public const string DIE_10000_TIMES = "DIE_10000_TIMES";

	/// <summary>
	/// One name per viking, in the same order (Gunn, Einar, Alessa, Olaf) as the per-viking
	/// counters below.
	/// </summary>
	public const string GUNN_500_KILLS = "GUNN_500_KILLS";
	public const string EINAR_500_KILLS = "EINAR_500_KILLS";
	public const string ALESSA_500_KILLS = "ALESSA_500_KILLS";
	public const string OLAF_500_KILLS = "OLAF_500_KILLS";

	/// <summary>
	/// The 200 in these names is the value of CHARACTER_200_DEATH_COUNT.
	/// </summary>
	public const string KILL_GUNN_200_TIMES = "KILL_GUNN_200_TIMES";
	public const string KILL_EINAR_200_TIMES = "KILL_EINAR_200_TIMES";
	public const string KILL_ALESSA_200_TIMES = "KILL_ALESSA_200_TIMES";
	public const string KILL_OLAF_200_TIMES = "KILL_OLAF_200_TIMES";

	public const string MELEE_KILL_300 = "MELEE_KILL_300";

	/// <summary>
	/// Eight weapon names, in the same order as the eight weapon counters below; the 500 in them is
	/// the value of WEAPON_MASTERY_KILL_COUNT.
	/// </summary>
	public const string PISTOL_500_KILL = "PISTOL_500_KILL";
	public const string RIFLE_500_KILL = "RIFLE_500_KILL";
	public const string SNIPER_500_KILL = "SNIPER_500_KILL";
	public const string SHOTGUN_500_KILL = "SHOTGUN_500_KILL";
	public const string MINIGUN_500_KILL = "MINIGUN_500_KILL";
	public const string FLAME_500_KILL = "FLAME_500_KILL";
	public const string GRENADE_500_KILL = "GRENADE_500_KILL";
	public const string ROCKET_500_KILL = "ROCKET_500_KILL";

	/// <summary>
	/// READ_CREDITS and the four campaign wins below have no counter or threshold in this class.
	/// </summary>
	public const string READ_CREDITS = "READ_CREDITS";

	public const string WIN_CAMPAIGN_MATCH_EASY = "WIN_CAMPAIGN_MATCH_EASY";
	public const string WIN_CAMPAIGN_MATCH = "WIN_CAMPAIGN_MATCH";
	public const string WIN_CAMPAIGN_MATCH_HARD = "WIN_CAMPAIGN_MATCH_HARD";
	public const string WIN_CAMPAIGN_MATCH_VIKING = "WIN_CAMPAIGN_MATCH_VIKING";

	// Thresholds
	public const int GLOBAL_100_KILL_COUNT = 100;
	public const int GLOBAL_500_KILL_COUNT = 500;
	public const int GLOBAL_1000_KILL_COUNT = 1000;
	public const int DIE_10000_TIMES_COUNT = 10000;
	public const int CHARACTER_200_DEATH_COUNT = 200;
	/// <summary>
	/// Spelled MALEE, while the name above is MELEE_KILL_300; both carry 300.
	/// </summary>
	public const int MALEE_KILL_COUNT = 300;
	public const int WEAPON_MASTERY_KILL_COUNT = 500;

	// Counters, read from and saved to SavesManager by MySteamManager
	public static int GlobalKillCounter;

	/// <summary>
	/// These are plain statics. They hold 0 when a run starts until they are read from
	/// SavesManager, and nothing here saves them when they change.
	/// </summary>
	public static int GlobalGunnKillCounter;
	public static int GlobalEinarKillCounter;
	public static int GlobalAlessaKillCounter;
	public static int GlobalOlafKillCounter;

	public static int GlobalGunnDeathCounter;
	public static int GlobalEinarDeathCounter;
	public static int GlobalAlessaDeathCounter;
	public static int GlobalOlafDeathCounter;

	public static int GlobalMeleeKillCounter;

	/// <summary>
	/// The weapon counters follow the same order as the weapon names above.
	/// </summary>
	public static int GlobalPistolKillCounter;
	public static int GlobalRifleKillCounter;
	public static int GlobalSniperKillCounter;
	public static int GlobalShotgunKillCounter;
	public static int GlobalMinigunKillCounter;
	public static int GlobalFlameKillCounter;
	public static int GlobalGrenadeKillCounter;
	public static int GlobalRocketKillCounter;
}
