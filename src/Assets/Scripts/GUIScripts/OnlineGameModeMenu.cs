/*
 * Drives the online game-mode menu: Rewired players move a highlight through the menu items and
 * confirm or go back, and the selection opens the create-match or join-match canvas. Start lays
 * out the first highlighted item, and Update initializes the player list the first time Rewired is
 * ready while this canvas is shown. After that, Update routes each frame's input to NavigateInMenu
 * and MenuAction. The CanChoose latch lets each stick push move the selection one step only.
 * Leaving by "Back" plays the out animation, and OnlineMenuOutAnimCallBack clears the online flag
 * and restores the main menu canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class OnlineGameModeMenu : MenuManager {

    [SerializeField]
    private Canvas            CreateMatchCanvas;
    [SerializeField]
    private Canvas            JoinMatchCanvas;
    [SerializeField]
    private Canvas            MainMenuCanvas;
    [SerializeField]
    private GameObject        CrownObject;

    private bool              IsInitialized;

    private IList<Player>     players;
    /// <summary>
    /// One entry per controlled player, built by RemapControllers; input from a Rewired player is
    /// acted on only if its id matches an entry here.
    /// </summary>
    private PlayersData[]     playersData;
    private int               playerCount;

    /// <summary>
    /// Output range for audioSource.volume: x is the volume at setting 0, y at setting 1.
    /// </summary>
    public Vector2            SoundVolumeLimit;

    /// <summary>
    /// Divisor that places the selector above an item: with preferredHeight 40, its local y is 40 /
    /// 1.7 ≈ 23.5.
    /// </summary>
    private float             CrownDeltaYScaleConst;

    // Use this for initialization
    private void Start() {
        MenuItemScaleInValue = 1.5f;
        MenuItemScaleOutValue = 1.3f;
        audioSource = GetComponent<AudioSource>();

        CurrentMenuItemSelectionIndex = 0;

        SelectColor = new Color(205 / 255f, 101 / 255f, 1f);

        CrownDeltaYScaleConst = 1.7f;

        // Puts the selector at the left edge of item 0 (centre x minus half the text's preferred
        // width), before parenting it to that item.
        MenuItemSelectObject.transform.localPosition = new Vector2(MenuItems[CurrentMenuItemSelectionIndex].transform.
                                                                   localPosition.x - (MenuItems[CurrentMenuItemSelectionIndex].
                                                                                      GetComponent<Text>().preferredWidth / 2), 
                                                                  MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>()
                                                                  .preferredHeight / CrownDeltaYScaleConst);

        MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;
        MenuItemSelectObject.transform.SetParent(MenuItems[CurrentMenuItemSelectionIndex].transform);
        MenuItems[CurrentMenuItemSelectionIndex].transform.localScale = new Vector2(MenuItemScaleInValue, 
                                                                                   MenuItemScaleInValue);
        CanChoose = true;

        // Player assignments are cleared on every entry into this menu; RemapControllers rebuilds
        // them once Rewired is ready.
        GlobalPlayersManager.Instance.Reset();
        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
    }

    /// <summary>
    /// Unity runs Awake before Start, so item texts are localized before Start measures their
    /// preferred sizes.
    /// </summary>
    private void Awake() {
        RefreshLocalization();
    }

    /// <summary>
    /// Runs from Update only after ReInput.isReady, because Rewired's player list isn't available
    /// earlier; false leaves out the System player.
    /// </summary>
    private void Initialize(){
        players = ReInput.players.GetPlayers(false); 
        IsInitialized = true;
        RemapControllers();
    }

    private void RemapControllers() {
        if (players.Count > 1) {
            // One slot per connected joystick plus one for the keyboard, capped at
            // Globals.MaxPlayerCount: two joysticks give 3.
            playerCount = Input.GetJoystickNames().Length + 1;
            playerCount = (playerCount > Globals.MaxPlayerCount) ? Globals.MaxPlayerCount : playerCount;
            playersData = new PlayersData[playerCount];
            for (int j = 0; j < playerCount; j++) {
                // Keyboard maps are turned off for every slot and then turned back on only for
                // players with no joystick, so one keyboard isn't read by several players.
                players[j].controllers.maps.SetMapsEnabled(false, "Keyboard");
                playersData[j] = new PlayersData(players[j]);
                if (players[j].controllers.joystickCount == 0) {
                    players[j].controllers.maps.SetMapsEnabled(true, "Keyboard");
                }
            }
        }
    }

    public void CorrectSoundVolume(float newVolume) {
        // Linear map of the 0–1 setting into SoundVolumeLimit: with limits (0.2, 0.8) and setting
        // 0.5, volume is 0.2 + 0.6 × 0.5 = 0.5.
        float Volume = SoundVolumeLimit.x + ((SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume);
        audioSource.volume = Volume;
    }

    private void Update() {

        // Input is ignored while a menu animation runs or while another canvas has replaced this
        // one.
        if (!ReInput.isReady || MenuInAction || !GetComponent<Canvas>().enabled)
            return;

        if (!IsInitialized)
            Initialize();

        if (!gameObject.GetComponent<Canvas>().enabled)
            return;
        
        // Set on every visible frame and cleared in OnlineMenuOutAnimCallBack.
        MatchSettingsManager.OnlinePlaying = true;

        NavigateInMenu();

        foreach(Player p in players) {
            // Joystick players confirm with "Jump", keyboard players with "Fire".
            string action = (p.controllers.joystickCount > 0) ? "Jump" : "Fire";
            if (p.GetButtonDown(action)) {
                foreach(PlayersData playerData in playersData){
                    if(playerData.CurrentPlayer.id == p.id) {
                        MenuAction();
                    }
                }
            }
            // Only starts the out animation; canvases are swapped later in
            // OnlineMenuOutAnimCallBack.
            if (p.GetButtonDown("Back")) {
                foreach(PlayersData playerData in playersData){
                    if(playerData.CurrentPlayer.id == p.id){
                        MenuIn(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the first player with something to report is handled each frame, because each branch
    /// returns after one call.
    /// </summary>
    protected override void NavigateInMenu() {
        foreach(Player p in players) {
            float CurrentVerticalInput = p.GetAxisRaw("Move Vertical");
            if(CurrentVerticalInput != 0) {
                foreach(PlayersData playerData in playersData){
                    if(playerData.CurrentPlayer.id == p.id){
                        // Negated so a positive (up) axis value lowers the index and moves the
                        // highlight up the list.
                        MenuItemNextSelection(-CurrentVerticalInput);
                        playerData.CurrentVerticalInput = CurrentVerticalInput;
                        return;
                    }
                }
            } else {
                // When a player's stick returns to zero after a push, MenuItemNextSelection(0) is
                // called, which re-arms CanChoose for the next step.
                foreach(PlayersData playerData in playersData){
                    if(playerData.CurrentPlayer.id == p.id && (playerData.CurrentVerticalInput != 0)){
                        MenuItemNextSelection(-CurrentVerticalInput);
                        playerData.CurrentVerticalInput = CurrentVerticalInput;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves one step only when |direction| exceeds DeadZone and CanChoose is set, then clears the
    /// latch; the latch comes back only on an exact 0.
    /// </summary>
    protected override void MenuItemNextSelection(float direction){
        if (direction > DeadZone && CanChoose) {
            CanChoose = false;
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = new Color(1f, 1f, 1f);
            MenuItems[CurrentMenuItemSelectionIndex].transform.localScale = new Vector2(MenuItemScaleOutValue,
                                                                                       MenuItemScaleOutValue);
            ++CurrentMenuItemSelectionIndex;
            // Wraps forward: with 2 items, going past index 1 returns to 0.
            if(CurrentMenuItemSelectionIndex > MenuItems.Length - 1)
                CurrentMenuItemSelectionIndex = 0;
            MenuItems[CurrentMenuItemSelectionIndex].transform.localScale = new Vector2(MenuItemScaleInValue,
                                                                                        MenuItemScaleInValue);
            MenuItemSelectObject.transform.SetParent(MenuItems[CurrentMenuItemSelectionIndex].transform);
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;

            MenuItemSelectObject.transform.localPosition = new Vector2(MenuItems[CurrentMenuItemSelectionIndex].transform.
                                                                       localPosition.x - (MenuItems[CurrentMenuItemSelectionIndex].
                                                                                          GetComponent<Text>().preferredWidth / 
                                                                                          2), MenuItems[CurrentMenuItemSelectionIndex].
                                                                       GetComponent<Text>().preferredHeight/ CrownDeltaYScaleConst);
            // The selector's own scale is reset after reparenting so it doesn't take on the
            // enlarged item's scale.
            MenuItemSelectObject.transform.localScale = new Vector2(0.35f, 0.35f);

            if (MenuStandartChooseSound) {
                audioSource.clip = MenuStandartChooseSound;
                audioSource.Play();
            }
        } else if (direction < -DeadZone && CanChoose) {
            CanChoose = false;
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = new Color(1f, 1f, 1f);
            MenuItems[CurrentMenuItemSelectionIndex].transform.localScale = new Vector2(MenuItemScaleOutValue,
                                                                                       MenuItemScaleOutValue);
            --CurrentMenuItemSelectionIndex;
            // Wraps backward: stepping up from index 0 selects the last item.
            if(CurrentMenuItemSelectionIndex < 0)
                CurrentMenuItemSelectionIndex = MenuItems.Length - 1;
            MenuItems[CurrentMenuItemSelectionIndex].transform.localScale = new Vector2(MenuItemScaleInValue, 
                                                                                       MenuItemScaleInValue);
            MenuItemSelectObject.transform.SetParent(MenuItems[CurrentMenuItemSelectionIndex].transform);
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;

            MenuItemSelectObject.transform.localPosition = new Vector2(MenuItems[CurrentMenuItemSelectionIndex].transform.
                                                                       localPosition.x - (MenuItems[CurrentMenuItemSelectionIndex].
                                                                                          GetComponent<Text>().preferredWidth / 
                                                                                          2), MenuItems[CurrentMenuItemSelectionIndex].
                                                                       GetComponent<Text>().preferredHeight/ CrownDeltaYScaleConst);
            MenuItemSelectObject.transform.localScale = new Vector2(0.35f, 0.35f);

            if (MenuStandartChooseSound) {
                audioSource.clip = MenuStandartChooseSound;
                audioSource.Play();
            }
        }
        if (direction == 0)
            CanChoose = true;
    }

    public void MenuIn(bool inOutFlag) {
        string menuAction = string.Empty;
        if (inOutFlag) {
            menuAction = "menu_in";
        } else {
            menuAction = "menu_out";
        }
        // The Animator's "menu_in" or "menu_out" trigger plays the matching transition.
        GetComponent<Animator>().SetTrigger(menuAction);
    }

    public void CreateMatch() {
        CreateMatchCanvas.GetComponent<Canvas>().enabled = true;
        // Disabling this canvas makes Update return early, so this menu stops reading input while
        // the sub-menu is open.
        GetComponent<Canvas>().enabled = false;
        CreateMatchCanvas.GetComponent<CreateMatchCanvas>().MenuIn(true);
    }

    public void JoinMatch() {
        JoinMatchCanvas.GetComponent<Canvas>().enabled = true;
        GetComponent<Canvas>().enabled = false;
        JoinMatchCanvas.GetComponent<JoinMatchCanvas>().MenuIn(true);
    }

    public override void MenuAction() {
        // Index 0 is create and 1 is join; any other index does nothing.
        switch (CurrentMenuItemSelectionIndex) {
            case 0: {
                CreateMatch();
                break;
            }
            case 1: {
                JoinMatch();
                break;
            }
        }
    }

    public void OnlineMenuOutAnimCallBack() {

        MatchSettingsManager.OnlinePlaying = false;

        GetComponent<Canvas>().enabled = false;
        MainMenuCanvas.enabled = true;


        // The crown and main menu only get their "in" triggers when they are in their "out"
        // states, so no trigger is left pending for an animator already showing them.
        if (CrownObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("MenuCrown_Out")) {
            CrownObject.GetComponent<Animator>().SetTrigger("crown_in");
        }
        if (MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0)
            .IsName("MainMenuOut")) {
            MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
        }
    }
}
