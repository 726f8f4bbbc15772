using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameHud : MonoBehaviour
{
    // The HUD panel of each viking (0 Gunar, 1 Einar, 2 Alessa, 3 Olaf), each in a slot of the LiveLeaderboard:
    // child 0 is the viking's head image (active while the viking plays), child 1 its kill count Text (with an Animator)
    public Transform[] CharacterPanels;
    // Team boxes: 0 for the Alpha team (team index 1), 1 for the Bravo team (team index 2); child 0 is the team's win count Text
    public GameObject[] TeamBoxes;
    public Text TimerText;
    public Text GameStartText;
    public Text LevelWonText;
    // The crown shown when a campaign level is won (Animator + CampaignWinCrownAnimCallback, inactive until then)
    public GameObject CampaignWinCrown;
    // Seconds left on the timer when the level end process (the level end shake) starts
    public float LevelEndProcessTime = 5f;
    // Seconds the first black screen takes to fade out (GameManager switches it off once the fade is over)
    public float BlackScreenFadeTime = 1f;

    private GameManager gameManager;
    private Vector3[] panelSlotPositions;
    private bool noTimerInLevel;
    private bool timerIsRunning;
    private float remainingTime;
    private bool levelEndProcessStarted;

    public bool NoTimerInLevel
    {
        get { return noTimerInLevel; }
        set
        {
            noTimerInLevel = value;
            TimerText.gameObject.SetActive(!noTimerInLevel);
        }
    }

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        List<Vector3> slots = new List<Vector3>();
        foreach (Transform panel in CharacterPanels)
        {
            slots.Add(panel.position);
        }
        slots.Sort((a, b) => b.y.CompareTo(a.y));
        panelSlotPositions = slots.ToArray();
    }

    void Update()
    {
        if (!timerIsRunning || noTimerInLevel || gameManager.LevelIsEnded)
            return;

        remainingTime -= Time.deltaTime;

        if (remainingTime <= LevelEndProcessTime && !levelEndProcessStarted)
        {
            levelEndProcessStarted = true;
            gameManager.LevelEndProcessStarted();
        }

        if (remainingTime <= 0f)
        {
            remainingTime = 0f;
            timerIsRunning = false;
            ShowTime();
            gameManager.GameEndWithBigBang();
            return;
        }

        ShowTime();
    }

    void ShowTime()
    {
        int seconds = (int)System.Math.Ceiling(remainingTime);
        TimerText.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }

    // Shows the panel of viking i and gives back its kill count text
    public GameObject InstantiateCharacterPanel(int i)
    {
        Transform panel = CharacterPanels[i];
        panel.GetChild(0).gameObject.SetActive(true);
        panel.GetChild(1).gameObject.SetActive(true);

        return panel.GetChild(1).gameObject;
    }

    // Online: a peer's viking is in (NetworkManager.VikingIsIn); its panel shows its kill count on every peer
    [RPC]
    void InstantiateCharacterPanelRPC(NetworkViewID vikingViewId, int i)
    {
        NetworkView.Find(vikingViewId).GetComponent<VikingsController>().KillCountTextObject = InstantiateCharacterPanel(i);
        ArrangeHudPanels();
    }

    // The panels of the vikings in play take the top slots, keeping their order on the leaderboard
    public void ArrangeHudPanels()
    {
        List<Transform> panelsInPlay = new List<Transform>();
        List<Transform> otherPanels = new List<Transform>();

        foreach (Transform panel in CharacterPanels)
        {
            if (panel.GetChild(0).gameObject.activeSelf)
                panelsInPlay.Add(panel);
            else
                otherPanels.Add(panel);
        }

        panelsInPlay.Sort((a, b) => b.position.y.CompareTo(a.position.y));
        panelsInPlay.AddRange(otherPanels);

        for (int i = 0; i < panelsInPlay.Count; i++)
        {
            panelsInPlay[i].position = panelSlotPositions[i];
        }
    }

    public void HideCharacterHudPanels()
    {
        foreach (Transform panel in CharacterPanels)
        {
            panel.GetChild(0).gameObject.SetActive(false);
            panel.GetChild(1).gameObject.SetActive(false);
        }
    }

    public void ResetHudPanel()
    {
        foreach (Transform panel in CharacterPanels)
        {
            panel.GetChild(1).GetComponent<Text>().text = "0";
        }

        foreach (GameObject teamBox in TeamBoxes)
        {
            teamBox.transform.GetChild(0).GetComponent<Text>().text = "0";
        }
    }

    public void InitTeamBoxes()
    {
        foreach (GameObject teamBox in TeamBoxes)
        {
            teamBox.SetActive(true);
        }

        TeamBoxes[0].transform.GetChild(0).GetComponent<Text>().text = MatchSettingsManager.TeamAlphaKillsCount.ToString();
        TeamBoxes[1].transform.GetChild(0).GetComponent<Text>().text = MatchSettingsManager.TeamBravoKillsCount.ToString();
    }

    // Shows the team's win count; true when the team has won the match
    public bool UpdateTeamWinCount(int teamIndex)
    {
        int winCount = (teamIndex == Globals.AlphaTeamIndex) ? MatchSettingsManager.TeamAlphaKillsCount : MatchSettingsManager.TeamBravoKillsCount;
        TeamBoxes[teamIndex - 1].transform.GetChild(0).GetComponent<Text>().text = winCount.ToString();

        return winCount >= MatchSettingsManager.KillsCount;
    }

    // Online: the team won the round on every peer; the server then ends the match or loads the next level
    [RPC]
    void UpdateTeamWinCountRPC(int teamIndex)
    {
        if (teamIndex == Globals.AlphaTeamIndex)
            MatchSettingsManager.TeamAlphaKillsCount++;
        else if (teamIndex == Globals.BravoTeamIndex)
            MatchSettingsManager.TeamBravoKillsCount++;

        LevelWon(string.Empty);
        bool teamWonTheMatch = UpdateTeamWinCount(teamIndex);

        if (Network.isServer)
        {
            NetworkView gameManagerView = gameManager.GetComponent<NetworkView>();
            gameManagerView.RPC(teamWonTheMatch ? "CheckOnlineCharacterWonRPC" : "LoadLevelIfTDMIsNotWonRPC", RPCMode.All, gameManagerView.viewID);
        }
    }

    public void StartTimerWithTime(float time)
    {
        remainingTime = time;
        timerIsRunning = true;
        levelEndProcessStarted = false;
        ShowTime();
    }

    public void ResetTimer()
    {
        timerIsRunning = false;
        remainingTime = 0f;
        TimerText.text = string.Empty;
    }

    [RPC]
    void ResetTimerRPC(NetworkViewID viewId)
    {
        ResetTimer();
    }

    public void UpdateGameStartText(string text)
    {
        GameStartText.text = text;
    }

    public void LevelWon(string winnerText)
    {
        LevelWonText.text = winnerText;
    }

    public void RunCampaignEndLEvelAnimation()
    {
        CampaignWinCrown.SetActive(true);
        CampaignWinCrown.GetComponent<Animator>().SetTrigger("menuIn");
    }

    // Called by the crown (CampaignWinCrownAnimCallback.LoadNextLevel) at the end of its animation
    public void LoadNextLevelAfterCampaignAnimationEnds()
    {
        CampaignWinCrown.SetActive(false);
        gameManager.LoadNextLevelAfterFightEnds();
    }

    public void RemoveBlackScreen()
    {
        StartCoroutine(FadeBlackScreen(GameObject.Find("FirstBlackScreen").GetComponent<Image>()));
    }

    private IEnumerator FadeBlackScreen(Image blackScreen)
    {
        Color shown = blackScreen.color;
        for (float t = 0; t < BlackScreenFadeTime; t += Time.deltaTime)
        {
            blackScreen.color = new Color(shown.r, shown.g, shown.b, shown.a * (1 - t / BlackScreenFadeTime));
            yield return null;
        }
        // switched off by GameManager.GameReady by now; it shows at full strength again behind the game over screen
        blackScreen.color = shown;
    }
}
