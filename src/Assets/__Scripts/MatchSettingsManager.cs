/*
 * Holds match and campaign state in static fields, so any script can read or change it without a
 * reference to an instance. It clears that state in groups. Reset zeroes the per-match counters,
 * and ResetTeamWinCounes clears only the two team tallies. ResetPlayerStats zeroes the saved kill,
 * win and death counts in PlayerPrefs for four characters.
 */
using UnityEngine;

public class MatchSettingsManager : MonoBehaviour {
    public static int Matchtype; //0 == NULL,1 == Death Match, 2 == Zone Control for Local MAtch,3 == Capture the flag
    public static int KillsCount;
    public static float TotalLevelTime; //only for single player; after level is done - count health and ammo at each level
    public static int TeamAlphaKillsCount;
    public static int TeamBravoKillsCount;
    public static bool OnlinePlaying;
    public static bool IsCampaign;
    public static int CurrentWorldNumber;
    public static int CurrentCampaignLevelNumber;
    public static bool BossIsJustDead;
    public static GameManager.GameDifficulty GameDifficulty;
    //in sec
    public static float[] ReviveTimeArray = { 10f, 10f, 12f, 14f };
    /// <summary>
    /// Both start at -1, and Reset leaves them unchanged.
    /// </summary>
    public static int lastOpenedPlanet = -1;
    public static int lastPlayedLevel = -1;
    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// An instance method that clears only static fields. It leaves the online and campaign flags,
    /// world and level numbers, difficulty, revive times and TotalGameLooseCounter untouched.
    /// </summary>
    public void Reset()
    {
        Matchtype = 0;
        KillsCount = 0;
        TotalLevelTime = 0f;
        TeamAlphaKillsCount = 0;
        TeamBravoKillsCount = 0;
        BossIsJustDead = false;
    }

    public static void ResetTeamWinCounes()
    {
        TeamAlphaKillsCount = 0;
        TeamBravoKillsCount = 0;
    }

    public static int TotalGameLooseCounter = 0;

    public static void ResetPlayerStats()
    {
        // Each PlayerPrefs key joins a stat key with a character key, so the twelve writes cover
        // every pairing of the three stats with the four characters.
        PlayerPrefs.SetInt(Globals.PlayerKillCountKey + Globals.GunarKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerWinCountKey + Globals.GunarKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerDeathCountKey + Globals.GunarKey, 0);

        PlayerPrefs.SetInt(Globals.PlayerKillCountKey + Globals.EinarKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerWinCountKey + Globals.EinarKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerDeathCountKey + Globals.EinarKey, 0);

        PlayerPrefs.SetInt(Globals.PlayerKillCountKey + Globals.AlessaKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerWinCountKey + Globals.AlessaKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerDeathCountKey + Globals.AlessaKey, 0);

        PlayerPrefs.SetInt(Globals.PlayerKillCountKey + Globals.OlafKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerWinCountKey + Globals.OlafKey, 0);
        PlayerPrefs.SetInt(Globals.PlayerDeathCountKey + Globals.OlafKey, 0);
    }
}
