/*
 * Persistent singleton that loads the achievement counters from SavesManager into
 * AchievementsList's static fields at start and writes them back on request. It also unlocks Steam
 * achievements when Steam is initialized and not disabled. Awake keeps only the first instance
 * alive across scene loads. Start copies the inspector switch into the static DisableSteam flag,
 * loads the counters, then requests the current Steam stats. The static methods can be called from
 * anywhere once that has happened.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class MySteamManager : MonoBehaviour {
    static Dictionary<string, int> Ps4Achievements;

	/// <summary>
	/// Holds the first instance that woke; any later copy destroys its own GameObject.
	/// </summary>
	static MySteamManager s_instance;

	bool MySteamManagerActivated = false;

	public bool DisableSteamPlatform = false;
	/// <summary>
	/// Static copy of DisableSteamPlatform. It stays false until Start runs, so calls made before
	/// then treat Steam as enabled.
	/// </summary>
	public static bool DisableSteam = false;

    void Awake(){
		if (s_instance != null) {
			Destroy(this.gameObject);
			// The return stops a destroyed duplicate from also being marked DontDestroyOnLoad.
			return;
		} else { 
			s_instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
	}
	void Start () {
		// Must run before ActivateMySteamManager so that the stats request respects the inspector
		// setting.
		DisableSteam = DisableSteamPlatform;
		InitAchievements ();
		ActivateMySteamManager (!DisableSteam);
	}
	/// <summary>
	/// Each counter is read under its achievement key, defaulting to 0 when nothing has been saved.
	/// The keys match those used in SaveAchievementsState, so the two lists must be changed
	/// together or counters will be lost between sessions.
	/// </summary>
	void InitAchievements(){
        
        AchievementsList.GlobalKillCounter = SavesManager.GetInt(AchievementsList.DIE_10000_TIMES, 0);
        AchievementsList.GlobalGunnKillCounter = SavesManager.GetInt(AchievementsList.GUNN_500_KILLS, 0);
        AchievementsList.GlobalEinarKillCounter = SavesManager.GetInt(AchievementsList.EINAR_500_KILLS, 0);
        AchievementsList.GlobalAlessaKillCounter = SavesManager.GetInt(AchievementsList.ALESSA_500_KILLS, 0);
        AchievementsList.GlobalOlafKillCounter = SavesManager.GetInt(AchievementsList.OLAF_500_KILLS, 0);

        AchievementsList.GlobalGunnDeathCounter = SavesManager.GetInt(AchievementsList.KILL_GUNN_200_TIMES, 0);
        AchievementsList.GlobalEinarDeathCounter = SavesManager.GetInt(AchievementsList.KILL_EINAR_200_TIMES, 0);
        AchievementsList.GlobalAlessaDeathCounter = SavesManager.GetInt(AchievementsList.KILL_ALESSA_200_TIMES, 0);
        AchievementsList.GlobalOlafDeathCounter = SavesManager.GetInt(AchievementsList.KILL_OLAF_200_TIMES, 0);

        AchievementsList.GlobalMeleeKillCounter = SavesManager.GetInt(AchievementsList.MELEE_KILL_300, 0);

        AchievementsList.GlobalPistolKillCounter = SavesManager.GetInt(AchievementsList.PISTOL_500_KILL, 0);
        AchievementsList.GlobalRifleKillCounter = SavesManager.GetInt(AchievementsList.RIFLE_500_KILL, 0);
        AchievementsList.GlobalSniperKillCounter = SavesManager.GetInt(AchievementsList.SNIPER_500_KILL, 0);
        AchievementsList.GlobalShotgunKillCounter = SavesManager.GetInt(AchievementsList.SHOTGUN_500_KILL, 0);
        AchievementsList.GlobalMinigunKillCounter = SavesManager.GetInt(AchievementsList.MINIGUN_500_KILL, 0);
        AchievementsList.GlobalFlameKillCounter = SavesManager.GetInt(AchievementsList.FLAME_500_KILL, 0);
        AchievementsList.GlobalGrenadeKillCounter = SavesManager.GetInt(AchievementsList.GRENADE_500_KILL, 0);
        AchievementsList.GlobalRocketKillCounter = SavesManager.GetInt(AchievementsList.ROCKET_500_KILL, 0);
    }

    static void InitPs4Achievements()
    { 
    }
	/// <summary>
	/// Writes every counter back under the same key it was loaded from. Nothing here runs
	/// automatically, so callers must invoke it for progress to persist.
	/// </summary>
	public static void SaveAchievementsState(){
        
        SavesManager.SetInt(AchievementsList.DIE_10000_TIMES, AchievementsList.GlobalKillCounter);
        SavesManager.SetInt(AchievementsList.GUNN_500_KILLS, AchievementsList.GlobalGunnKillCounter);
        SavesManager.SetInt(AchievementsList.EINAR_500_KILLS, AchievementsList.GlobalEinarKillCounter);
        SavesManager.SetInt(AchievementsList.ALESSA_500_KILLS, AchievementsList.GlobalAlessaKillCounter);
        SavesManager.SetInt(AchievementsList.OLAF_500_KILLS, AchievementsList.GlobalOlafKillCounter);

        SavesManager.SetInt(AchievementsList.KILL_GUNN_200_TIMES, AchievementsList.GlobalGunnDeathCounter);
        SavesManager.SetInt(AchievementsList.KILL_EINAR_200_TIMES, AchievementsList.GlobalEinarDeathCounter);
        SavesManager.SetInt(AchievementsList.KILL_ALESSA_200_TIMES, AchievementsList.GlobalAlessaDeathCounter);
        SavesManager.SetInt(AchievementsList.KILL_OLAF_200_TIMES, AchievementsList.GlobalOlafDeathCounter);

        SavesManager.SetInt(AchievementsList.MELEE_KILL_300, AchievementsList.GlobalMeleeKillCounter);

        SavesManager.SetInt(AchievementsList.PISTOL_500_KILL, AchievementsList.GlobalPistolKillCounter);
        SavesManager.SetInt(AchievementsList.RIFLE_500_KILL, AchievementsList.GlobalRifleKillCounter);
        SavesManager.SetInt(AchievementsList.SNIPER_500_KILL, AchievementsList.GlobalSniperKillCounter);
        SavesManager.SetInt(AchievementsList.SHOTGUN_500_KILL, AchievementsList.GlobalShotgunKillCounter);
        SavesManager.SetInt(AchievementsList.MINIGUN_500_KILL, AchievementsList.GlobalMinigunKillCounter);
        SavesManager.SetInt(AchievementsList.FLAME_500_KILL, AchievementsList.GlobalFlameKillCounter);
        SavesManager.SetInt(AchievementsList.GRENADE_500_KILL, AchievementsList.GlobalGrenadeKillCounter);
        SavesManager.SetInt(AchievementsList.ROCKET_500_KILL, AchievementsList.GlobalRocketKillCounter);
    }
		
    public void ActivateMySteamManager(bool activationFlag){
        // The stats request goes out only when activation is asked for and the Steamworks wrapper
        // reports that it is initialized; otherwise nothing happens.
        if(activationFlag && SteamManager.Initialized)
			SteamUserStats.RequestCurrentStats();
	}

    #region ACHIEVEMENTS_METHODS
    public static void GainAchievement(string achievementName)
    {
		// The achievement is silently skipped when Steam is not initialized or is disabled. It is
		// not queued for later.
		if (SteamManager.Initialized && !DisableSteam) {
			SteamUserStats.SetAchievement (achievementName);
			// StoreStats is called right after each unlock, so the change is pushed without
			// waiting for another save point.
			SteamUserStats.StoreStats ();
		}
    }
    #endregion

    void Update () {

    }
}
