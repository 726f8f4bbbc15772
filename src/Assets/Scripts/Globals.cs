/*
 * Holds values shared across the game: two plain player data classes and a MonoBehaviour whose
 * constants and static fields serve as tuning numbers and as save or settings key strings read by
 * other scripts. The static fields are not readonly, so any script can change them at runtime for
 * every reader.
 */
using UnityEngine;

/// <summary>
/// Pairs a player key string with an assigned value string, through plain properties with no
/// checks.
/// </summary>
public class GlobalPlayerMapper
{
    private string playerKey;
    public string PlayerKey
    {
        set
        {
            playerKey = value;
        }

        get
        {
            return playerKey;
        }
    }

    private string playerAssignValue;
    public string PlayerAssignValue
    {
       set
       {
           playerAssignValue = value;
       }
       get
       {
            return playerAssignValue;
       }
    }

}

/// <summary>
/// Per-player record that joins an id, a Rewired input player, a team index, a key and an assigned
/// flag.
/// </summary>
public class GlobalPlayer
{
    public int playerId;
    public Rewired.Player player;
    public int TeamIndex;

    private string playerKey;
    public string PlayerKey
    {
        set
        {
            playerKey = value;
        }

        get
        {
            return playerKey;
        }
    }

    private bool playerAssignValue;
    public bool PlayerAssignValue
    {
        set
        {
            playerAssignValue = value;
        }
        get
        {
            return playerAssignValue;
        }
    }
}

/// <summary>
/// Members are reached through the type; this MonoBehaviour's own Start and Update do nothing.
/// </summary>
public class Globals : MonoBehaviour {
    /// <summary>
    /// GapScene treats this as the last world: reaching it loads the main menu, and the stored
    /// world number is not advanced past it.
    /// </summary>
    public const int TotalPlanetsCount = 6;
    public const int MaxPlayerCount = 4;
    public const int CampaignMatchTypeNumber = 4;
    public const int MaxInactivityCountPerLevel = 2;
    public const float GrenadeDamageIncreaserStartVal = 300f;
    public const float GrenadeDamageIncreaserConst = 2000;
    /// <summary>
    /// GapScene appends the world number to this prefix to build the versus unlock save key.
    /// </summary>
    public const string CurrentVersusUnlockedWorldString = "versus_unlocked_world_";
    public const float LevelFlameDamage = 0.6f;
    public const float BlastDamage = 200f;
    public const float BlastTimeInterval = .05f;
    public const float CampaignDamageMultiplayer = 1.3f;
    public const float EnemyDisappearDistance = 50f;

    public static bool MenuCrownIsShown;

    /// <summary>
    /// Unlike the constants above, this is a mutable static and can be changed at runtime.
    /// </summary>
    public static int GravityConst = 40;
    /// <summary>
    /// GapScene checks only these two entries: it unlocks a versus world when the next campaign
    /// world index equals either one.
    /// </summary>
    public static int[] VersusPlanetIndicesToUnlock = new int[2] { 4, 5 };

    public static string TotalInGamePlayersCountString = "totalingameplayers";
    public static string ActivePlayersArrayString = "activeplayers";

    public static string GunarKey = "Gunar";
    public static string EinarKey = "Einar";
    public static string OlafKey = "Olaf";
    public static string AlessaKey = "Alessa";

    public static string SoundVolumeKey = "soundvolume";
    public static string MusicVolumeKey = "musicvolume";

    public static int AlphaTeamIndex = 1;
    public static int BravoTeamIndex = 2; 

    public static int RipParentLayerIndex = 13;
    public static int BulletParentLayerIndex = 14;

    //string Keys
    public static string PlayerKillCountKey = "PlayerKillCount_";
    public static string PlayerDeathCountKey = "PlayerDeathCount_";
    public static string PlayerWinCountKey = "PlayerWinCount_";

    public static string WorldNumberKey = "worldnumberkey_";

    // Online Match
    public static string WeaponsInGameString = "weaponsingamestring";
    public static string CharactersLifeInGameString = "characterslifestring";
    public static string AreBonusesAvailableInGameString = "arebonusesavailablestring";
    public static string GameSpeedString = "gamespeedstring";
    public static string ItemPickUpString = "itempickupstring";
    // Online Match

    public static string CURRENT_LANGUAGE_CODE = "currentlanguagecode";
    public static string CURRENT_LANGUAGE_CODE_COUNTER = "currentlanguagecodecounter";

    public static string VIBRATION_IS_ON_KEY = "vibrationison";
    public static string CONTROLLER_SFX_IS_ON_KEY = "controllersfxison";
    public static string FLAG_TIMER_KEY = "_flagtimer";
    public static string INTRO_MOVIE_IS_LOADED = "intromovieisloaded";
    public static string WinkingsOnLineMatchType = "WinkingsMatchType123456";
    public static string CampaignWorldUnlockKey = "campaign_world_unlocked_";
    public static string CampaignLevelsUnlockKey = "campaign_level_unlocked_";
    /// <summary>
    /// GapScene picks an entry by casting the match difficulty to int, so the order must follow
    /// that enum. The world number is then appended to the chosen prefix.
    /// </summary>
    public static string[] CampaignWorldUnlockKeys = 
    {
        "campaign_world_unlocked_easy_",
        "campaign_world_unlocked_normal_",
        "campaign_world_unlocked_hard_",
        "campaign_world_unlocked_viking_"
    };
    /// <summary>
    /// Uses the same four-difficulty order as CampaignWorldUnlockKeys.
    /// </summary>
    public static string[] CampaignLevelUnlockKeys = 
    {
        "campaign_level_unlocked_easy_",
        "campaign_level_unlocked_normal_",
        "campaign_level_unlocked_hard_",
        "campaign_level_unlocked_viking_"
    };


    public static string FirstBootLanguage = "languagefirstboot";

    public static int DamageVibrationValue = 100;
    public static int WeaponShooVibrationValue = 50;
    public static int FlameDamageVibrationValue = 30;

    public static float DamageVibrationTimeLerpConst = 2f;
    public static float WeaponDamageVibrationTimeLerpConst = 5f;
    public static float FlameVibrationTimeLerpConst = 7f;
    public static float FinalDeathVibrationTimerLerpConst = 1f;

    public static int[] TotalGameLooseCount_Easy = new int[2] { 5,10};
    public static int[] TotalGameLooseCount_Hard = new int[2] { 7,14 };

    public static int[] GameLooseWithotArmorPercentage = new int[] { 100, 150 };
    public static int[] GameLooseWithArmorPercentage = new int[] { 150, 200 };

    public static string GameDifficultyString = "currentGameDifficuty";

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
