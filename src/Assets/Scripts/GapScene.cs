/*
 * Fades out the music between campaign worlds and then moves on to the next world. Each frame the
 * volume drops by the frame time, so full volume (1) reaches 0 in about one second. At that point
 * it stores campaign progress, unlocks the next world for the current difficulty, may unlock a
 * versus world, and loads the next scene. loadingScene stops this from running again on later
 * frames.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GapScene : MonoBehaviour {
    private GameObject musicManager;
    private GameManager gameManager;
    private bool loadingScene;
	// Use this for initialization
	void Start () {
        musicManager = GameObject.FindGameObjectWithTag("musicmanager");
        gameManager = (GameManager)FindObjectOfType(typeof(GameManager));
	}
	
	// Update is called once per frame
	void Update () {
        if (musicManager)
        {
            musicManager.GetComponent<AudioSource>().volume -= Time.deltaTime;

            if (musicManager.GetComponent<AudioSource>().volume <= 0 && !loadingScene)
            {
                // The difficulty cast to int selects the key prefix, so its value must be between
                // 0 and 3.
                string campaignWorldUnlockKey = Globals.CampaignWorldUnlockKeys[(int)MatchSettingsManager.GameDifficulty];
                
                musicManager.GetComponent<MusicManager>().bossMusicIsPlaying = false;
                loadingScene = true;
                int worldIndex = MatchSettingsManager.CurrentWorldNumber;
                worldIndex++;

                MatchSettingsManager.CurrentCampaignLevelNumber = 0;
                MatchSettingsManager.CurrentWorldNumber = MatchSettingsManager.CurrentWorldNumber < Globals.TotalPlanetsCount ? worldIndex : MatchSettingsManager.CurrentWorldNumber;
                MatchSettingsManager.IsCampaign = true;
                MatchSettingsManager.Matchtype = GameManager.MatchType.Local;

                string nextWorldString = campaignWorldUnlockKey + string.Format("{0}", worldIndex);
                if (worldIndex == Globals.VersusPlanetIndicesToUnlock[0] || worldIndex == Globals.VersusPlanetIndicesToUnlock[1])
                {
                    string unlockedKey = Globals.CurrentVersusUnlockedWorldString + string.Format("{0}", worldIndex);
                    SavesManager.SetInt(unlockedKey, 1);
                }
                SavesManager.SetInt(nextWorldString, 1);
                // From world 2 the next index is 3, so GameScene_4 loads. From world 5 the index
                // is 6, equal to TotalPlanetsCount, so MainMenu loads.
                string scene = worldIndex == Globals.TotalPlanetsCount ? "MainMenu" : "GameScene_" + (worldIndex + 1);
                SceneManager.LoadScene(scene);
            }
        }
	}
}
