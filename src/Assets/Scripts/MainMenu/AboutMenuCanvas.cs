/*
 * Runs the About/credits canvas. Each frame it refreshes the localized button labels, then waits
 * for Rewired to be ready and, on the first ready frame, fetches the players and reassigns
 * keyboard maps. A Back press from a registered player while the canvas is visible plays a click
 * and triggers the out animation. AboutMenuAnimationDone then hands control back to the main menu
 * canvas and re-arms scrolling. While visible, the credits panel and logo scroll upward, and they
 * snap back to their start heights when hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Rewired;

public class AboutMenuCanvas : MenuManager {
    
    private bool IsInitialized = false;
    private IList<Player> players;
    public GameObject MainMenuCanvas,CrownObject;
    private PlayersData[] playersData;
    private int playerCount;

    public Vector2 SoundVolumeLimit;

    public AudioClip ClickSound, WhooshInSound , WhooshOutSound;

    public float CreditsmoveSpeed;

    public GameObject CreditsPanel,TelrolinLogo;

    private float CreditsPrevPosition , LogoPrevPosition ;

    private bool moveCreditsFlag = true;

    private void Start() {
        audioSource = GetComponent<AudioSource>();
        // Starting heights are cached so MoveCredits can restore them whenever this canvas is
        // hidden.
        CreditsPrevPosition = CreditsPanel.transform.localPosition.y;
        LogoPrevPosition = TelrolinLogo.transform.localPosition.y;
    }

    public void CorrectSoundVolume(float newVolume) {
		// Maps a 0–1 volume linearly into the SoundVolumeLimit range, e.g. limits (0.2, 0.8) and
		// 0.5 give 0.2 + 0.6 * 0.5 = 0.5.
		float volumeValue = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
		audioSource.volume = volumeValue;
	}

    private void Update() {
        UpdateLocalizedTextes();
        // Labels are refreshed even before Rewired is ready, but input handling and scrolling
        // wait.
        if (!ReInput.isReady) return;
        if (!IsInitialized)
        {
            Initialize();
        }

        foreach (Player player in players)
        {  
            if(player.GetButtonDown("Back") && GetComponent<Canvas>().enabled) {
                // Back only counts for players that RemapControllers registered in playersData.
                foreach(PlayersData data in playersData) {
                    if(data.CurrentPlayer.id == player.id) {
                        if (ClickSound) {
                            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
				            audioSource.clip = ClickSound;
				            audioSource.Play();
			            }
                        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
                        transform.GetChild(0).GetComponent<Animator>().SetTrigger("about_menu_out");
                    }
                }
            }
        }

        if(moveCreditsFlag) {
            MoveCredits();
        }

    }

    private void MoveCredits() {
        if(!GetComponent<Canvas>().enabled) {
            CreditsPanel.transform.localPosition = new Vector2(CreditsPanel.transform.localPosition.x , CreditsPrevPosition);
            TelrolinLogo.transform.localPosition = new Vector2(TelrolinLogo.transform.localPosition.x , LogoPrevPosition);
        } else {
            // Moves up at CreditsmoveSpeed units per second, frame-rate independent via
            // Time.deltaTime.
            CreditsPanel.transform.localPosition = new Vector2(CreditsPanel.transform.localPosition.x , CreditsPanel.transform.localPosition.y + CreditsmoveSpeed * Time.deltaTime);
            TelrolinLogo.transform.localPosition = new Vector2(TelrolinLogo.transform.localPosition.x , TelrolinLogo.transform.localPosition.y + CreditsmoveSpeed * Time.deltaTime);
        }
        // Checks world position, unlike the local positions changed above, so the threshold
        // depends on the canvas placement.
        if(TelrolinLogo.transform.position.y > 0) {
            //Read everything
            MySteamManager.GainAchievement(AchievementsList.READ_CREDITS);
            // Scrolling halts here and stays frozen until AboutMenuAnimationDone sets the flag
            // again.
            moveCreditsFlag = false;
        }
        
    }

    public void UpdateLocalizedTextes() {
        MenuItems[0].transform.GetChild(0).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("MainMenu.Back");
        MenuItems[1].transform.GetChild(0).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("About.Programming");
        MenuItems[2].transform.GetChild(0).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("About.Art");
        MenuItems[3].transform.GetChild(0).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("About.Sound");
        MenuItems[4].transform.GetChild(0).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("About.Music");
        MenuItems[5].transform.GetChild(0).GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue("About.SpecialThank");

    }

    private void Initialize()
    {
        // Passing false leaves Rewired's system player out of the list.
        players = ReInput.players.GetPlayers(false);

        IsInitialized = true;

        RemapControllers();
    }

    private void RemapControllers() {
        if (players.Count > 1) {
            // One player per connected joystick plus one for the keyboard, capped at
            // Globals.MaxPlayerCount. For example, two joysticks give 3 players if the cap allows.
            playerCount = Input.GetJoystickNames().Length + 1;
            playerCount = playerCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;
            playersData = new PlayersData[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
                playersData[i] = new PlayersData(players[i]);
            }
            // Only the last assigned player keeps keyboard input, e.g. index 2 when there are
            // three players.
            players[playerCount - 1].controllers.maps.SetMapsEnabled(true, "Keyboard");
		
        }
    }

    public void PlayWhooshOutSound() {
        if (WhooshOutSound) {
            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
            audioSource.clip = WhooshOutSound;
            audioSource.Play();
        }
    }

    public void PlayWhooshInSound() {
        if (WhooshInSound) {
            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
            audioSource.clip = WhooshInSound;
            audioSource.Play();
        }
    }

    public void AboutMenuAnimationDone() {
        // Re-arming the flag lets the next MoveCredits see the disabled canvas and reset both
        // positions for the next visit.
        moveCreditsFlag = true;
        MainMenuCanvas.GetComponent<Canvas>().enabled = true;
        gameObject.GetComponent<Canvas>().enabled = false;
        CrownObject.GetComponent<Animator>().SetTrigger("crown_in");
        MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
    }


}
