/*
 * Drives the battle options menu: five horizontal pickers (weapons, bonuses, character life, game
 * speed, first weapon pickup), each with a label array and a value array that pair by index. Start
 * resets the options manager, loads saved choices from PlayerPrefs into the pickers and scales the
 * menu sounds. The first Update after Rewired is ready and the canvas is shown maps the players
 * and highlights the first item. After that, each frame, buttons from mapped players apply,
 * randomize, reset or leave, and axis input moves the highlight or changes the picked value.
 * Applying looks up each picker's index in its value array and writes the result to
 * BattleOptionsManager.instance and PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using SmartLocalization;

public class BattleVariantsCanvas : MenuManager 
{
	/// <summary>
	/// Found and reset in Start; all later reads and writes go through the static
	/// BattleOptionsManager.instance instead.
	/// </summary>
	private BattleOptionsManager battleOptionsManager;

	public Canvas ChoosePlanetCanvas;
	public Canvas CreateMatchMenuCanvas;

	/// <summary>
	/// Set by Initialize, which Update runs on the first frame where Rewired is ready and this
	/// canvas is enabled, so player mapping waits until the menu is shown.
	/// </summary>
	private bool IsInitialized = false;

	/// <summary>
	/// Filled by MapPlayers; Update and NavigateInMenu walk every player but only act for those
	/// whose id has an entry in playersData.
	/// </summary>
	IList<Player> players;

	[Header("Titles")]
	public string[] WeaponsInGameChooseStrings;
	public string[] BonusesInGameChooseStrings;

	public string[] CharactersLifeChooseStrings;
	public string[] GameSpeedChooseStrings;

	public string[] FirstWeaponPickChooseStrings;

	/// <summary>
	/// Holds the five label arrays by reference in menu order: weapons, bonuses, life, speed, first
	/// pickup. Index i must match MenuItems[i].
	/// </summary>
	private List<string[]> MenuItemsGlobalList;
	[Header("Values")]
	public int[] WeaponsInGameChooseValues;
	public bool[] BonusesInGameChooseValues;

	public float[] CharactersLifeChooseValues;

	public float[] GameSpeedChooseValues;
	public bool[] FirstWeaponPickChooseValues;
	public Vector2 SoundVolumeLimit;

	/// <summary>
	/// Created only when Rewired reports more than one player. Each entry also keeps that player's
	/// last vertical and horizontal axis values, which NavigateInMenu uses to re-arm selection.
	/// </summary>
	private PlayersData[] playersData;

	public GameObject AppliedGameObject;

	public AudioClip WhooshInAudioClip;
	public AudioClip WhooshOutAudioclip;

	/// <summary>
	/// Index 0 plays the click and choose sounds and index 1 the whoosh sounds, so the GameObject
	/// needs at least two AudioSource components; a new clip on a source replaces the one it is
	/// playing.
	/// </summary>
	private AudioSource[] audioSources;
	private float ScaleInConst = 1.1f;

	private void Start()
	{
		battleOptionsManager = FindObjectOfType<BattleOptionsManager>();

		// Reset before InitMenuItems overwrites each option from PlayerPrefs or from the defaults.
		battleOptionsManager.ResetBattleOptionsManager();

		// Components are given on a 0–255 scale and divided by 255; Initialize sets the same pair
		// again.
		SelectColor = new Color((float)205 / 255, (float)101 / 255, 1);
		NonSelectColor = new Color(1, (float)249 / 255, (float)131 / 255);

		audioSources = GetComponents<AudioSource>();

		MenuItemsGlobalList = new List<string[]>();

		// Appends the five label arrays, so MenuItemsGlobalList must be empty here for its indices
		// to line up with MenuItems.
		InitMenuItems();

		CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
	}

	private void PlayClickSound()
	{		
		if (MenuStandartChooseSound)
		{
			audioSources[0].clip = MenuStandartChooseSound;
			audioSources[0].Play();
		}
	}

	private void PlayWhooshInSound()
	{
		if (WhooshInAudioClip)
		{
			audioSources[1].clip = WhooshInAudioClip;
			audioSources[1].Play();
		}
	}	

	private void PlayWhooshOutSound()
	{
		if (WhooshOutAudioclip)
		{
			audioSources[1].clip = WhooshOutAudioclip;
			audioSources[1].Play();
		}
	}

	private void PlayChooseSound()
	{
		if (MenuClickPlaySound)
		{
			audioSources[0].clip = MenuClickPlaySound;
			audioSources[0].Play();
		}
	}

	/// <summary>
	/// Runs once from Update. It makes both choose flags true so the first stick push registers.
	/// </summary>
	private void Initialize()
	{
		MapPlayers();

		IsInitialized = true;

		SelectColor = new Color((float)205 / 255, (float)101 / 255, 1);
		NonSelectColor = new Color(1, (float)249 / 255, (float)131 / 255);
		CurrentMenuItemSelectionIndex = 0;

		// Highlights item 0 by enabling its last child and recoloring the two Text children before
		// it.
		MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject.SetActive(true);
		MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 2).gameObject.GetComponent<Text>().color = SelectColor;
		MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 3).gameObject.GetComponent<Text>().color = SelectColor;
		// Clears the same children on item 1, found by item 0's childCount, so both items need the
		// same child layout.
		MenuItems[CurrentMenuItemSelectionIndex + 1].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject.SetActive(false);
		MenuItems[CurrentMenuItemSelectionIndex + 1].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 2).gameObject.GetComponent<Text>().color = NonSelectColor;
		MenuItems[CurrentMenuItemSelectionIndex + 1].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 3).gameObject.GetComponent<Text>().color = NonSelectColor;

		CanHorizontalChoose = true;
		CanChoose = true;
	}

	/// <summary>
	/// Overwrites label array slots in place. MenuItemsGlobalList holds the same arrays, so the new
	/// text reaches every picker in the loop below. Life and speed labels keep their inspector
	/// values.
	/// </summary>
	public void UpdateLocalizedTextes()
	{
		WeaponsInGameChooseStrings[0] = LanguageManager.Instance.GetTextValue("BattleOptions.AllWeapons");
		WeaponsInGameChooseStrings[1] = LanguageManager.Instance.GetTextValue("BattleOptions.Pistols");
		WeaponsInGameChooseStrings[2] = LanguageManager.Instance.GetTextValue("BattleOptions.Rifles");
		WeaponsInGameChooseStrings[3] = LanguageManager.Instance.GetTextValue("BattleOptions.Snipers");
		WeaponsInGameChooseStrings[4] = LanguageManager.Instance.GetTextValue("BattleOptions.Miniguns");
		WeaponsInGameChooseStrings[5] = LanguageManager.Instance.GetTextValue("BattleOptions.Shotguns");
		WeaponsInGameChooseStrings[6] = LanguageManager.Instance.GetTextValue("BattleOptions.Rockets");
		WeaponsInGameChooseStrings[7] = LanguageManager.Instance.GetTextValue("BattleOptions.Grenades");
		WeaponsInGameChooseStrings[8] = LanguageManager.Instance.GetTextValue("BattleOptions.FlameThrower");
		WeaponsInGameChooseStrings[9] = LanguageManager.Instance.GetTextValue("BattleOptions.NoWeapons");

		BonusesInGameChooseStrings[0] = LanguageManager.Instance.GetTextValue("BattleOptions.On");
		BonusesInGameChooseStrings[1] = LanguageManager.Instance.GetTextValue("BattleOptions.Off");

		FirstWeaponPickChooseStrings[0] = LanguageManager.Instance.GetTextValue("BattleOptions.Manual");
		FirstWeaponPickChooseStrings[1] = LanguageManager.Instance.GetTextValue("BattleOptions.Auto");

		for (int i = 0; i < MenuItems.Length; i++)
		{
			MenuItems[i].GetComponent<HorizontalItemChoose>().UpdateMenuItemLocalization(MenuItemsGlobalList[i]);
		}
	}

	/// <summary>
	/// Loads each option from PlayerPrefs, falling back to index 0 of its values array. Booleans
	/// are stored as ints, and any value other than 1 reads as false. Each loop then finds the
	/// first equal value, puts its label on child 1 of the picker and sets the picker's index.
	/// </summary>
	public void InitMenuItems()
	{
		MenuItemsGlobalList.Add(WeaponsInGameChooseStrings);
		MenuItemsGlobalList.Add(BonusesInGameChooseStrings);

		MenuItemsGlobalList.Add(CharactersLifeChooseStrings);
		MenuItemsGlobalList.Add(GameSpeedChooseStrings);
		MenuItemsGlobalList.Add(FirstWeaponPickChooseStrings);

		UpdateLocalizedTextes();

		BattleOptionsManager.instance.WeaponInGameType = 
			PlayerPrefs.HasKey(Globals.WeaponsInGameString) ?
			PlayerPrefs.GetInt(Globals.WeaponsInGameString) : WeaponsInGameChooseValues[0];

		BattleOptionsManager.instance.CharactersLife =
			PlayerPrefs.HasKey(Globals.CharactersLifeInGameString) ?
			PlayerPrefs.GetFloat(Globals.CharactersLifeInGameString) : CharactersLifeChooseValues[0];

		BattleOptionsManager.instance.BonusItemsAvailable =
			PlayerPrefs.HasKey(Globals.AreBonusesAvailableInGameString) ?
			(PlayerPrefs.GetInt(Globals.AreBonusesAvailableInGameString) == 1? true : false) : BonusesInGameChooseValues[0];

		BattleOptionsManager.instance.GameSpeed =
			PlayerPrefs.HasKey(Globals.GameSpeedString) ?
			PlayerPrefs.GetFloat(Globals.GameSpeedString) : GameSpeedChooseValues[0];

		BattleOptionsManager.instance.FirstWeaponPickUp =
			PlayerPrefs.HasKey(Globals.ItemPickUpString) ?
			(PlayerPrefs.GetInt(Globals.ItemPickUpString) == 1 ? true : false) : FirstWeaponPickChooseValues[0];

		// ItemIndex moves to the next picker only on a match, so each loaded value must appear in
		// its array for later options to land on their own pickers; floats are compared exactly.
		int ItemIndex = 0;

		for (int i = 0; i < WeaponsInGameChooseValues.Length; i++)
		{
			if (WeaponsInGameChooseValues[i] == BattleOptionsManager.instance.WeaponInGameType)
			{
				MenuItems[ItemIndex].transform.GetChild(1).gameObject.GetComponent<Text>().text = WeaponsInGameChooseStrings[i];
				MenuItems[ItemIndex].GetComponent<HorizontalItemChoose>().SetCurrentChooseIndex(i);
				ItemIndex++;
				break;
			}
		}

		// Iterates over the label array but indexes the values array, so the two must have the
		// same length.
		for (int i = 0; i < BonusesInGameChooseStrings.Length; i++)
		{
			if (BonusesInGameChooseValues[i] == BattleOptionsManager.instance.BonusItemsAvailable)
			{
				MenuItems[ItemIndex].transform.GetChild(1).gameObject.GetComponent<Text>().text = BonusesInGameChooseStrings[i];
				MenuItems[ItemIndex].GetComponent<HorizontalItemChoose>().SetCurrentChooseIndex(i);
				ItemIndex++;
				break;
			}
		}

		for (int i = 0; i < CharactersLifeChooseStrings.Length; i++)
		{
			if (CharactersLifeChooseValues[i] == BattleOptionsManager.instance.CharactersLife)
			{
				MenuItems[ItemIndex].transform.GetChild(1).gameObject.GetComponent<Text>().text = CharactersLifeChooseStrings[i];
				MenuItems[ItemIndex].GetComponent<HorizontalItemChoose>().SetCurrentChooseIndex(i);
				ItemIndex++;
				break;
			}
		}

		for (int i = 0; i < GameSpeedChooseStrings.Length; i++)
		{
			if (GameSpeedChooseValues[i] == BattleOptionsManager.instance.GameSpeed)
			{
				MenuItems[ItemIndex].transform.GetChild(1).gameObject.GetComponent<Text>().text = GameSpeedChooseStrings[i];
				MenuItems[ItemIndex].GetComponent<HorizontalItemChoose>().SetCurrentChooseIndex(i);
				ItemIndex++;
				break;
			}
		}

		for (int i = 0; i < FirstWeaponPickChooseStrings.Length; i++)
		{
			if (FirstWeaponPickChooseValues[i] == BattleOptionsManager.instance.FirstWeaponPickUp)
			{
				MenuItems[ItemIndex].transform.GetChild(1).gameObject.GetComponent<Text>().text = FirstWeaponPickChooseStrings[i];
				MenuItems[ItemIndex].GetComponent<HorizontalItemChoose>().SetCurrentChooseIndex(i);
				ItemIndex++;
				break;
			}
		}
	}

	/// <summary>
	/// Maps newVolume linearly from SoundVolumeLimit.x at 0 to .y at 1. With limits (0.2, 0.8) and
	/// volume 0.5 the result is 0.2 + 0.6 × 0.5 = 0.5.
	/// </summary>
	private void CorrectSoundVolume(float newVolume)
	{
		foreach (AudioSource audioSource in audioSources)
		{
			float correctedVolume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;

			audioSource.volume = correctedVolume;
		}
	}

	/// <summary>
	/// The false argument leaves out Rewired's System player. The count is connected joysticks plus
	/// one, capped at Globals.MaxPlayerCount, so two joysticks give 3 unless the cap is lower.
	/// Entries take the first players in Rewired's list, so that list needs at least that many.
	/// With one player or none, playersData is not created.
	/// </summary>
	private void MapPlayers()
	{
		players = ReInput.players.GetPlayers(false);

		if (players.Count > 1)
		{
			int playerCount = UnityEngine.Input.GetJoystickNames().Length + 1;
			playerCount = playerCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;

			playersData = new PlayersData[playerCount];

			for (int i = 0; i < playerCount; i++)
			{
				playersData[i] = new PlayersData(players[i]);
			}
		}
	}

	/// <summary>
	/// A button counts only if the pressing player has a playersData entry. Back leaves without
	/// saving, and WeaponDrop resets the options to their defaults and saves them.
	/// </summary>
	void Update()
	{
		// Returns before the lazy setup and any input handling while Rewired is not ready or this
		// canvas is hidden.
		if (!ReInput.isReady || !GetComponent<Canvas>().enabled) return;

		if (!IsInitialized)
		{
			Initialize();
		}

		foreach (Player player in players)
		{
			if (player.GetButtonDown("Back") && GetComponent<Canvas>().enabled)
			{
				foreach (PlayersData playerData in playersData)
				{
					if (playerData.CurrentPlayer.id == player.id)
					{
						GetComponent<Animator>().SetTrigger("menu_out");

						PlayChooseSound();
						PlayWhooshOutSound();
					}
				}
			}

			// Fire and Jump swap roles by joystick presence. With no joystick, Fire applies and
			// leaves and Jump randomizes. With one or more, Jump applies and leaves and Fire
			// randomizes.
			if (UnityEngine.Input.GetJoystickNames().Length == 0)
			{
				if (player.GetButtonDown("Fire") && GetComponent<Canvas>().enabled)
				{
					foreach (PlayersData playerData in playersData)
					{
						if (playerData.CurrentPlayer.id == player.id)
						{
							ApplyBattleOptions();
							GetComponent<Animator>().SetTrigger("menu_out");

							PlayWhooshOutSound();
						}
					}
				}

				if (player.GetButtonDown("Jump") && GetComponent<Canvas>().enabled)
				{
					foreach (PlayersData playerData in playersData)
					{
						if (playerData.CurrentPlayer.id == player.id)
						{
							RandomizeBattleOptions();

							PlayChooseSound();
						}
					}
				}
            }
			else
			{
				if (player.GetButtonDown("Jump") && GetComponent<Canvas>().enabled)
				{
					foreach (PlayersData playerData in playersData)
					{
						if (playerData.CurrentPlayer.id == player.id)
						{
							ApplyBattleOptions();
							GetComponent<Animator>().SetTrigger("menu_out");

							PlayWhooshOutSound();
						}
					}
				}

				if (player.GetButtonDown("Fire") && GetComponent<Canvas>().enabled)
				{
					foreach (PlayersData playerData in playersData)
					{
						if (playerData.CurrentPlayer.id == player.id)
						{
							RandomizeBattleOptions();
						}
					}
				}
			}

			if (player.GetButtonDown("WeaponDrop") && GetComponent<Canvas>().enabled)
			{
				foreach (PlayersData playerData in playersData)
				{
					if (playerData.CurrentPlayer.id == player.id)
					{
						ResetToDefaults();
					}
				}
			}
		}

		if(!gameObject.GetComponent<Canvas>().enabled) return;
		NavigateInMenu();
	}

	/// <summary>
	/// Changes only what the pickers show and their indices; the values reach BattleOptionsManager
	/// and PlayerPrefs only when ApplyBattleOptions runs.
	/// </summary>
	private void RandomizeBattleOptions()
	{
		for (int i = 0; i < MenuItems.Length; i++)
		{
			MenuItems[i].GetComponent<HorizontalItemChoose>().RandomizeMenuItem(MenuItemsGlobalList[i]);
		}

		PlayChooseSound();
	}

	/// <summary>
	/// Puts every picker on index 0 and writes the index-0 values to the manager and PlayerPrefs.
	/// ApplyBattleOptions then reads those same indices back and stores the same defaults again.
	/// </summary>
	private void ResetToDefaults()
	{

		for (int i = 0; i < MenuItems.Length; i++)
		{
			GameObject currentItem = MenuItems[i];

			currentItem.transform.GetChild(1).gameObject.GetComponent<Text>().text = MenuItemsGlobalList[i][0];
			currentItem.GetComponent<HorizontalItemChoose>().SetCurrentChooseIndex(0);
		}

		BattleOptionsManager.instance.WeaponInGameType = WeaponsInGameChooseValues[0];
		BattleOptionsManager.instance.CharactersLife = CharactersLifeChooseValues[0];
		BattleOptionsManager.instance.BonusItemsAvailable = BonusesInGameChooseValues[0];
		BattleOptionsManager.instance.GameSpeed = GameSpeedChooseValues[0];
		BattleOptionsManager.instance.FirstWeaponPickUp = FirstWeaponPickChooseValues[0];

		PlayerPrefs.SetInt(Globals.WeaponsInGameString, BattleOptionsManager.instance.WeaponInGameType);
		PlayerPrefs.SetFloat(Globals.CharactersLifeInGameString, BattleOptionsManager.instance.CharactersLife);
		PlayerPrefs.SetInt(Globals.AreBonusesAvailableInGameString, BattleOptionsManager.instance.BonusItemsAvailable ? 1 : 0);
		PlayerPrefs.SetFloat(Globals.GameSpeedString, BattleOptionsManager.instance.GameSpeed);
		PlayerPrefs.SetInt(Globals.ItemPickUpString, BattleOptionsManager.instance.FirstWeaponPickUp ? 1 : 0);


		ApplyBattleOptions();
	}

	private void ApplyBattleOptions()
	{
		PlayChooseSound();

		SaveBattleOptions();
	}

	/// <summary>
	/// Reads the pickers by fixed position, from 0 for weapons to 4 for first pickup, so MenuItems
	/// order must match MenuItemsGlobalList. The keys match those InitMenuItems reads, and booleans
	/// are written as 1 or 0 to fit its == 1 test.
	/// </summary>
	private void SaveBattleOptions()
	{
		BattleOptionsManager.instance.WeaponInGameType = 
			WeaponsInGameChooseValues[MenuItems[0].GetComponent<HorizontalItemChoose>().GetCurrentItemChooseIndex()];

		BattleOptionsManager.instance.BonusItemsAvailable = 
			BonusesInGameChooseValues[MenuItems[1].GetComponent<HorizontalItemChoose>().GetCurrentItemChooseIndex()];

		BattleOptionsManager.instance.CharactersLife =
			CharactersLifeChooseValues[MenuItems[2].GetComponent<HorizontalItemChoose>().GetCurrentItemChooseIndex()];

		BattleOptionsManager.instance.GameSpeed =
			GameSpeedChooseValues[MenuItems[3].GetComponent<HorizontalItemChoose>().GetCurrentItemChooseIndex()];

		BattleOptionsManager.instance.FirstWeaponPickUp = FirstWeaponPickChooseValues[MenuItems[4].GetComponent<HorizontalItemChoose>().GetCurrentItemChooseIndex()];

		PlayerPrefs.SetInt(Globals.WeaponsInGameString, BattleOptionsManager.instance.WeaponInGameType);
		PlayerPrefs.SetFloat(Globals.CharactersLifeInGameString, BattleOptionsManager.instance.CharactersLife);
		PlayerPrefs.SetInt(Globals.AreBonusesAvailableInGameString, BattleOptionsManager.instance.BonusItemsAvailable ? 1 : 0);
		PlayerPrefs.SetFloat(Globals.GameSpeedString, BattleOptionsManager.instance.GameSpeed);
		PlayerPrefs.SetInt(Globals.ItemPickUpString, BattleOptionsManager.instance.FirstWeaponPickUp ? 1 : 0);


		PlayChooseSound();
	}

	/// <summary>
	/// Hides this canvas before showing the next one, so both are never enabled at once; offline it
	/// shows the planet choice canvas and fires its chooseplanetin trigger.
	/// </summary>
	private void MenuAnimationDone()
	{
		GetComponent<Canvas>().enabled = false;

		//Online these options are opened from the create match menu, so they go back to it
		if (MatchSettingsManager.OnlinePlaying)
		{
			CreateMatchMenuCanvas.enabled = true;
			CreateMatchMenuCanvas.GetComponent<CreateMatchCanvas>().MenuIn(true);
		}
		else
		{
			ChoosePlanetCanvas.enabled = true;
			ChoosePlanetCanvas.GetComponent<Animator>().SetTrigger("chooseplanetin");
		}

		PlayWhooshInSound();
	}

	/// <summary>
	/// Vertical input is passed negated because MenuItemNextSelection moves down the list on a
	/// positive value: pushing up gives +1 here and -1 there, and the index decreases. The choose
	/// flags are shared by all players, so a held axis moves only one step until a zero reaches the
	/// selection method.
	/// </summary>
	protected override void NavigateInMenu()
	{
		foreach (Player player in players)
		{
			float VerticalMoveDirection = player.GetAxisRaw("Move Vertical");
			float HorizontalMoveDirection = player.GetAxisRaw("Move Horizontal");

			if (VerticalMoveDirection != 0)
			{
				foreach (PlayersData playerData in playersData)
				{
					if (playerData.CurrentPlayer.id == player.id)
					{
						MenuItemNextSelection(-VerticalMoveDirection);

						playerData.CurrentVerticalInput = VerticalMoveDirection;
						break;
					}
				}
			}

			if (VerticalMoveDirection == 0)
			{
				foreach (PlayersData playerData in playersData)
				{
					if (playerData.CurrentPlayer.id == player.id)
					{
						// Sends one zero after a nonzero frame so the selection method re-arms,
						// then stores 0 so later idle frames do nothing.
						if (playerData.CurrentVerticalInput != 0)
						{
							MenuItemNextSelection(-VerticalMoveDirection);

							playerData.CurrentVerticalInput = VerticalMoveDirection;
							break;
						}
					}
				}
			}

			if (HorizontalMoveDirection != 0)
			{
				foreach (PlayersData playerData in playersData)
				{
					if (playerData.CurrentPlayer.id == player.id)
					{
						MenuItemHorizontalSelection(HorizontalMoveDirection);

						playerData.CurrentHorizontalInput = HorizontalMoveDirection;
						break;
					}
				}
			}

			if (HorizontalMoveDirection == 0)
			{
				foreach (PlayersData playerData in playersData)
				{
					if (playerData.CurrentPlayer.id == player.id)
					{
						if (playerData.CurrentHorizontalInput != 0)
						{
							MenuItemHorizontalSelection(HorizontalMoveDirection);

							playerData.CurrentHorizontalInput = HorizontalMoveDirection;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Acts only beyond DeadZone while CanChoose is set, then clears the flag until a direction of
	/// exactly 0 arrives; nonzero values inside the dead zone neither move nor re-arm. A positive
	/// value moves down with wrap: with five items, index 4 goes to 0, and a negative value takes
	/// index 0 to 4.
	/// </summary>
	protected override void MenuItemNextSelection(float direction)
	{
		if (!GetComponent<Canvas>().enabled)
		{
			return;
		}

		if (direction > DeadZone && CanChoose)
		{
			CanChoose = false;

			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject.SetActive(false);
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 2).gameObject.GetComponent<Text>().color = NonSelectColor;
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 3).gameObject.GetComponent<Text>().color = NonSelectColor;
			CurrentMenuItemSelectionIndex++;
			if (CurrentMenuItemSelectionIndex > MenuItems.Length - 1)
			{
				CurrentMenuItemSelectionIndex = 0;
			}

			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject.SetActive(true);
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 2).gameObject.GetComponent<Text>().color = SelectColor;
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 3).gameObject.GetComponent<Text>().color = SelectColor;

			PlayClickSound();
		}
		else if (direction < -DeadZone && CanChoose)
		{
			CanChoose = false;

			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject.SetActive(false);
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 2).gameObject.GetComponent<Text>().color = NonSelectColor;
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 3).gameObject.GetComponent<Text>().color = NonSelectColor;
			CurrentMenuItemSelectionIndex--;
			if (CurrentMenuItemSelectionIndex < 0)
			{
				CurrentMenuItemSelectionIndex = MenuItems.Length - 1;
			}
		
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject.SetActive(true);
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 2).gameObject.GetComponent<Text>().color = SelectColor;
			MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 3).gameObject.GetComponent<Text>().color = SelectColor;

			PlayClickSound();
		}

		if (direction == 0)
		{
			CanChoose = true;
		}

	}

	/// <summary>
	/// Same gating as MenuItemNextSelection, using CanHorizontalChoose. The picker at the
	/// highlighted index gets its own label array and the raw direction; its new choice reaches
	/// BattleOptionsManager only when options are applied.
	/// </summary>
	protected override void MenuItemHorizontalSelection(float MoveDirection)
	{
		if (!GetComponent<Canvas>().enabled)
		{
			return;
		}

		if (MoveDirection > DeadZone && CanHorizontalChoose)
		{		
			CanHorizontalChoose = false;

			MenuItems[CurrentMenuItemSelectionIndex].GetComponent<HorizontalItemChoose>().HorizontalChoose(MenuItemsGlobalList[CurrentMenuItemSelectionIndex], MoveDirection);

			PlayClickSound();
		}
		if (MoveDirection < -DeadZone && CanHorizontalChoose)
		{
			CanHorizontalChoose = false;

			MenuItems[CurrentMenuItemSelectionIndex].GetComponent<HorizontalItemChoose>().HorizontalChoose(MenuItemsGlobalList[CurrentMenuItemSelectionIndex], MoveDirection);

			PlayClickSound();
		}

		if (MoveDirection == 0)
		{
			CanHorizontalChoose = true;
		}
	}
}
