/*
 * Drives a planet-selection menu screen. ZoomInAnim reads saved unlock flags and sets each
 * planet's tint, animator, title and text, then plays the opening animation. Once that animation
 * reports back through MenuStartAnimationDone, Update reads Rewired input from every mapped player
 * to step left or right, confirm a planet, open battle options or go back. Steps only set a target
 * x and a direction in shared fields (CurrentPlanetCounter, previousPlanetCounter,
 * currentPlanetsMovementIndex); MovePlanetsParenter then slides the planet container there frame
 * by frame. When the closing animation ends, MenuEndAnimationHasDone reads the flags set by input
 * to pick which canvas takes over.
 */
using UnityEngine;
using System.Collections;
using Rewired;
using System.Collections.Generic;

/// <summary>
/// Expects at least two AudioSource components on the same object (index 0 for choose and move
/// sounds, index 1 for whooshes), an Animator with "chooseplanetin" and "chooseplanetout" triggers,
/// and a Canvas whose enabled flag gates Update.
/// </summary>
public class ChoosePlanetCanvas : MonoBehaviour {
	//================
	//Public variables
	//================
	public Canvas ChooseLevelCanvas;
	/// <summary>
	/// Possible next screens; MenuEndAnimationHasDone enables exactly one of them per exit, chosen
	/// by ShowBattleOptions, ShwLevelSelect, NavigatedFromTdmCanvas, LoadLevelSelect and IsCampaign
	/// in that order.
	/// </summary>
	public Canvas BattleOptionsCanvas;
	public Canvas ChooseGameModeCanvas;
	public Canvas TeamDeathMatchCanvas;
	public Canvas ChoosePlayersCanvas;
	public Canvas MainMenuCanvas;
	/// <summary>
	/// Activated and given its "crown_in" trigger only on the shortcut back to the main menu.
	/// </summary>
	public GameObject CrownObject;

	/// <summary>
	/// Indexed in parallel with ZoomInPositions, PrevScaleOutVars and ZoomOutPositions. The code
	/// expects child 0 of each element to hold the planet visuals: its last child is the title
	/// image, and its second-to-last child holds the text objects toggled by the move code.
	/// </summary>
	public GameObject[]PlanetObjects;
	/// <summary>
	/// Container whose children are the planets in the same order as PlanetObjects; its local x is
	/// set to -index * nextPlanetPosDelta, so the chosen planet always lands at the same screen
	/// spot.
	/// </summary>
	public GameObject PlanetsParenter;
	/// <summary>
	/// Uniform scale applied to the selected planet's child 0 by ChoosePlanet(true).
	/// </summary>
	public float ScaleInVar;
	/// <summary>
	/// Indexed by CurrentPlanetCounter in ChoosePlanet, so it needs an entry for every planet index
	/// the selection can reach.
	/// </summary>
	public Vector2[] ZoomInPositions;
	public AudioClip WhooshInAudio;
	public AudioClip WhooshOutAudio;
	public AudioClip ClickAudio;
	public AudioClip ChooseSound;
	/// <summary>
	/// PlayPlanetMoveSound receives -1 for a step right and +1 for a step left; -1 is clamped to 0,
	/// so right steps play element 0 and left steps element 1, and at least two clips are needed.
	/// </summary>
	public AudioClip[] PlanetMoveSounds;
	/// <summary>
	/// x is the source volume at global volume 0 and y at global volume 1; see CorrectSoundVolume.
	/// </summary>
	public Vector2 SoundVolumeLimit;
	//================
	//Private variables
	//================

	[HideInInspector]
	public bool NavigatedFromTdmCanvas;

	/// <summary>
	/// Set by Initialize on the first Update after Rewired is ready, so the player list and
	/// remapping are built once.
	/// </summary>
	private bool													IsInitialized;
	/// <summary>
	/// Axis magnitude past which a tilt counts as a step; InfiniteScrollMove also compares its ±1
	/// direction against it.
	/// </summary>
	private const 	float 											DeadZone = 0.7f;
	private  		IList<Player> 									players;
	private			PlayersData[] 									playersData;
	/// <summary>
	/// -1 until MenuStartAnimationDone first selects planet 0; otherwise an index into both
	/// PlanetObjects and PlanetsParenter's children.
	/// </summary>
	private 		int 						 					CurrentPlanetCounter = -1;
	/// <summary>
	/// 0 means the container is at rest, -1 moving right (toward higher indices, x decreasing), +1
	/// moving left; new steps are accepted only at 0.
	/// </summary>
	private			int 											currentPlanetsMovementIndex;
	/// <summary>
	/// Planet being left during a slide; MovePlanetsParenter resets its scale and text and sends it
	/// "idle".
	/// </summary>
	private 		int 						 					previousPlanetCounter;
	/// <summary>
	/// One-step latch: every step closes it, and it reopens only when HorizontalChoose receives
	/// exactly 0.
	/// </summary>
	private 		bool 					 						CanChooseHoeizontal;
	/// <summary>
	/// Local positions of each planet's child 0 captured by InitPlanets; ChoosePlanet(false) reads
	/// them back.
	/// </summary>
	private 		Vector2[] 						 				ZoomOutPositions;
	/// <summary>
	/// Save-key prefixes picked from the campaign key arrays by difficulty in InitPlanets; empty
	/// until InitPlanets runs.
	/// </summary>
	private 		string							 				currentWorldUnlockDifficultyString = string.Empty;
	private 		string							 				currentLevelUnlockDifficultyString = string.Empty;
	/// <summary>
	/// Original x scale of each PlanetObjects root captured by InitPlanets; ChoosePlanet(false)
	/// applies it to the planet's child 0.
	/// </summary>
	private 		float[]							 				PrevScaleOutVars;
	/// <summary>
	/// Spacing between planets; planet n's target container x is -n * 855, so planet 3 sits at
	/// -2565.
	/// </summary>
	private 		float 											nextPlanetPosDelta = 855;
	/// <summary>
	/// Time accumulated toward the continuous-scroll threshold, which is 0.3 seconds.
	/// </summary>
	private			float											infiniteHorizontalScrollTimeCounter = 0;
	private			float											infiniteHorizontalScrollStartTime = 0.3f;
	/// <summary>
	/// Target local position of the container for the slide in progress.
	/// </summary>
	private 		Vector2											planetsParenterNextPositionToMove = Vector2.zero;
	/// <summary>
	/// Lets only the first InitPlanets call jump the container to the starting planet.
	/// </summary>
	private 		bool											firstInit = true;
	private			bool 											ShowBattleOptions = false;
	private 		bool 											ShwLevelSelect = false;
	/// <summary>
	/// Update ignores all input while this is false; MenuStartAnimationDone opens it, and
	/// confirming or backing out closes it before the closing animation.
	/// </summary>
	private			bool											CanMoveNext = false;
	/// <summary>
	/// While true, Update returns at once; set when a versus planet is confirmed and StartGame is
	/// pending, and cleared by MenuStartAnimationDone.
	/// </summary>
	private			bool											GameIsStarting = false;
	/// <summary>
	/// True while InfiniteScrollMove is being invoked repeatedly; it also doubles the slide speed.
	/// </summary>
	private			bool											infiniteScrollStart = false;
	/// <summary>
	/// Direction for continuous scroll: +1 right, -1 left, 0 only before any direction has been
	/// recorded.
	/// </summary>
	private 		int 											infinteScrollMoveIndex = 0;
	private 		AudioSource[] 									audioSources;

	/// <summary>
	/// Opens the latches, sets the volume from the global setting, then writes the level-0 unlock
	/// flags before this menu can be shown.
	/// </summary>
	void Start(){
		CanMoveNext = false;
		CanChooseHoeizontal = true;

		// Order follows the component order on this object; the sound helpers rely on indices 0
		// and 1.
		audioSources = GetComponents<AudioSource>();
		CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());

		UnlockFirstLevel();
	}

	/// <summary>
	/// Keys are the level prefix + planet index + "_" + level index, so planet 2 gives
	/// "&lt;prefix&gt;2_0". It loops over CampaignWorldUnlockKeys but indexes
	/// CampaignLevelUnlockKeys, so the level array needs at least as many entries.
	/// </summary>
	void UnlockFirstLevel(){
		//We chose first level of planet 1 as available
		for(int i = 0; i < Globals.CampaignWorldUnlockKeys.Length; i++){
			for(int j = 0; j < PlanetObjects.Length; j++){			
				SavesManager.SetInt(Globals.CampaignLevelUnlockKeys[i] + j.ToString() + "_" + 0, 1);
			}
		}
	}

	/// <summary>
	/// For every difficulty key and every planet up to TotalPlanetsCount, writes the world flag and
	/// the flags for levels 0 to 9; versus flags are written only on the first pass, because they
	/// do not depend on difficulty.
	/// </summary>
	void UnlockAllPlanets(){

		for(int i = 0; i < Globals.CampaignWorldUnlockKeys.Length; i++){
			for(int j = 0; j < Globals.TotalPlanetsCount; j++){
				SavesManager.SetInt(Globals.CampaignWorldUnlockKeys[i] + string.Format("{0}", j), 1);
				for(int k = 0; k < 10; k++){
					SavesManager.SetInt(Globals.CampaignLevelUnlockKeys[i] + j.ToString() + "_" + k, 1);
				}

				if (i == 0)
					SavesManager.SetInt(Globals.CurrentVersusUnlockedWorldString + string.Format("{0}", (j)), 1);
			}
		}
	}

	/// <summary>
	/// InitPlanets runs before the opening trigger so tints, animators and container position are
	/// settled before anything is visible.
	/// </summary>
	public void ZoomInAnim(){
		InitPlanets();

		GetComponent<Animator>().SetTrigger("chooseplanetin");

		if(MatchSettingsManager.OnlinePlaying){
			// The last four children under the first grandchild are switched as a group: online
			// play hides the last three and shows the fourth from last, while offline play does
			// the opposite.
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 1).gameObject.SetActive(false);
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 2).gameObject.SetActive(false);
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 3).gameObject.SetActive(false);
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 4).gameObject.SetActive(true);
		}else{
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 1).gameObject.SetActive(true);
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 2).gameObject.SetActive(true);
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 3).gameObject.SetActive(true);
			transform.GetChild(0).GetChild(0).GetChild(transform.GetChild(0).GetChild(0).childCount - 4).gameObject.SetActive(false);
		}

		if(MatchSettingsManager.IsCampaign){
			// Uses the container's child count N as an index into the container's parent, so
			// siblings N and N-1 of that parent are hidden in campaign and shown otherwise; the
			// parent must have at least N+1 children.
			PlanetsParenter.transform.parent.GetChild(PlanetsParenter.transform.childCount).gameObject.SetActive(false);
			PlanetsParenter.transform.parent.GetChild(PlanetsParenter.transform.childCount - 1).gameObject.SetActive(false);
		}else{
			PlanetsParenter.transform.parent.GetChild(PlanetsParenter.transform.childCount).gameObject.SetActive(true);
			PlanetsParenter.transform.parent.GetChild(PlanetsParenter.transform.childCount - 1).gameObject.SetActive(true);
		}

		if(SharedMenuManager.Instance.LoadLevelSelect){
			// When the screen was opened from the main menu, child 2's text switches to the
			// "InGame.Menu" localisation key.
			transform.GetChild(0).GetChild(0).GetChild(2).GetComponentInChildren<CustomTextTranslator>().LicalizedValueKey = "InGame.Menu";
		}



		PlayWhooshInSound();
	}

	/// <summary>
	/// Linear map from global volume to the configured range: with a limit of (0.2, 0.8) and volume
	/// 0.5, every source gets 0.2 + 0.6 * 0.5 = 0.5.
	/// </summary>
	void CorrectSoundVolume(float newVolume){
		foreach(AudioSource aSource in audioSources){
			float value = SoundVolumeLimit.x + ((SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume);
			aSource.volume = value;
		}
	}

	/// <summary>
	/// Marks versus planets 0 through Length-3 unlocked on every open, so the flags of the last two
	/// planets keep whatever the save already holds.
	/// </summary>
	void InitVersusPlanets(){
		for(int i = 0; i < PlanetObjects.Length - 2; i++){
			SavesManager.SetInt(Globals.CurrentVersusUnlockedWorldString + i.ToString(), 1);
		}
	}
	/// <summary>
	/// Refreshes unlock flags, captures base scales and positions, styles every planet from index 1
	/// up as locked or unlocked, and on the first call only jumps the container to the starting
	/// planet.
	/// </summary>
	void InitPlanets(){
		InitVersusPlanets();
		
		// GameDifficulty cast to int indexes both key arrays, so it must be below both lengths.
		currentLevelUnlockDifficultyString = Globals.CampaignLevelUnlockKeys[(int)MatchSettingsManager.GameDifficulty];
		currentWorldUnlockDifficultyString = Globals.CampaignWorldUnlockKeys[(int)MatchSettingsManager.GameDifficulty];

		// World 0 and level 0 of every planet are always unlocked for the current difficulty.
		SavesManager.SetInt(currentWorldUnlockDifficultyString + string.Format("{0}", 0), 1);
		for(int i = 0; i < PlanetObjects.Length; i++){
			SavesManager.SetInt(currentLevelUnlockDifficultyString + i.ToString() + "_" + 0, 1);
		}

		//Initializing positions and scales
		PrevScaleOutVars 	= new float[PlanetObjects.Length];
		ZoomOutPositions 	= new Vector2[PlanetObjects.Length];

		// Scales and positions are read here, before MovePlanetsParenter changes any scale, so the
		// stored values are the authored ones.
		for(int i = 0; i < PrevScaleOutVars.Length; i++){
			PrevScaleOutVars[i] 	= PlanetObjects[i].transform.localScale.x;
			ZoomOutPositions[i] 	= new Vector2(PlanetObjects[i].transform.GetChild(0).transform.localPosition.x, PlanetObjects[i].transform.GetChild(0).transform.localPosition.y);
		}


		//Checking which planet is unlocked
		int lastUnlockedCpmpaignPlanetIndex = 0;

		// Starts at 1, so planet 0 is never restyled and keeps its authored look and animator
		// state.
		for(int i = 1; i < PlanetObjects.Length; i++){
			Transform currentPlanetTransform = PlanetObjects[i].transform.GetChild(0);

			if(MatchSettingsManager.IsCampaign){
				// Campaign reads the difficulty-specific world flag; a set flag also records the
				// highest unlocked index, which becomes the default starting planet.
				if(SavesManager.GetInt(currentWorldUnlockDifficultyString + i.ToString(), 0) == 1){
					lastUnlockedCpmpaignPlanetIndex = i;
					//Enabling the animator of current planet to be able to play animation			
					currentPlanetTransform.GetComponent<Animator>().enabled = true;

					if(currentPlanetTransform.GetComponent<Animator>().enabled){
						// The last two children (text holder and title) are excluded from the
						// tint; each other child is tinted through its own Image, or, if it has
						// none, through the Images of its direct children one level down.
						for(int j = 0; j < currentPlanetTransform.transform.childCount - 2; j++){
							Transform childPlanetOrBack = currentPlanetTransform.transform.GetChild(j);
							UnityEngine.UI.Image imgOfPlanet = childPlanetOrBack.GetComponent<UnityEngine.UI.Image>();

							if(imgOfPlanet != null){
								imgOfPlanet.color = new Color(1f, 1f, 1f, 1f);
							}else{
								foreach(Transform childImg in childPlanetOrBack){
									UnityEngine.UI.Image img = childImg.GetComponent<UnityEngine.UI.Image>();
									if(img != null){
										img.color = new Color(1f, 1f, 1f, 1f);
									}
								}
							}


						}
						//Hidding the planets title
						Transform planetTitle = currentPlanetTransform.transform.GetChild(currentPlanetTransform.childCount - 1);
						// Unlocked planets hide the title image, while locked ones show it.
						planetTitle.GetComponent<UnityEngine.UI.Image>().enabled = false;

						//If it's mars change the text to be more authentic
						if(i > 3){
							// For planets above index 3, the first child of the text holder needs
							// two CustomTextTranslator components; unlocked planets use the first
							// and locked versus planets the second.
							CustomTextTranslator[] traslators = currentPlanetTransform.GetChild(currentPlanetTransform.childCount - 2).GetChild(0).gameObject.GetComponents<CustomTextTranslator>();
							traslators[0].enabled = true;
							traslators[1].enabled = false;
						}
					}
				}else{
					// Locked planets are drawn white at 70/255 alpha (about 0.27), so they look
					// faded.
					float alpha = 70f/255f;//70
					//Disabling the animator of current planet to be able to play animation			
					currentPlanetTransform.GetComponent<Animator>().enabled = false;

					for(int j = 0; j < currentPlanetTransform.transform.childCount - 2; j++){
						Transform childPlanetOrBack = currentPlanetTransform.transform.GetChild(j);
						UnityEngine.UI.Image imgOfPlanet = childPlanetOrBack.GetComponent<UnityEngine.UI.Image>();
						if(imgOfPlanet != null){
							imgOfPlanet.color = new Color(1f, 1f, 1f, alpha);
						}else{
							foreach(Transform childImg in childPlanetOrBack){
								UnityEngine.UI.Image img = childImg.GetComponent<UnityEngine.UI.Image>();
								if(img != null){
									img.color = new Color(1f, 1f, 1f, alpha);
								}
							}
						}


					}

					//Hidding stars from the planet title
					Transform planetTitle = currentPlanetTransform.transform.GetChild(currentPlanetTransform.childCount - 1);

					// Locked planets hide the first child of the text holder and show the title
					// image.
					currentPlanetTransform.transform.GetChild(currentPlanetTransform.transform.childCount - 2).GetChild(0).gameObject.SetActive(false);
					planetTitle.GetComponent<UnityEngine.UI.Image>().enabled = true;
				}
			}else{
				// In versus the starting index stays 0 unless lastOpenedPlanet overrides it below.
				lastUnlockedCpmpaignPlanetIndex = 0;

				// Versus uses the difficulty-independent flag; the animator's enabled state then
				// stands for "unlocked" in the styling below and in the move code.
				if(SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + i.ToString(), 0) == 1){
					//Enabling the animator of current planet to be able to play animation			
					currentPlanetTransform.GetComponent<Animator>().enabled = true;
				}else{
					//Disabling the animator of current planet to be able to play animation			
					currentPlanetTransform.GetComponent<Animator>().enabled = false;
				}

				if(currentPlanetTransform.GetComponent<Animator>().enabled){
					for(int j = 0; j < currentPlanetTransform.transform.childCount - 2; j++){
						Transform childPlanetOrBack = currentPlanetTransform.transform.GetChild(j);
						UnityEngine.UI.Image imgOfPlanet = childPlanetOrBack.GetComponent<UnityEngine.UI.Image>();

						if(imgOfPlanet != null){
							imgOfPlanet.color = new Color(1f, 1f, 1f, 1f);
						}else{
							foreach(Transform childImg in childPlanetOrBack){
								UnityEngine.UI.Image img = childImg.GetComponent<UnityEngine.UI.Image>();
								if(img != null){
									img.color = new Color(1f, 1f, 1f, 1f);
								}
							}
						}
					}

					//Hidding the planets title
					Transform planetTitle = currentPlanetTransform.transform.GetChild(currentPlanetTransform.childCount - 1);
					planetTitle.GetComponent<UnityEngine.UI.Image>().enabled = false;

					//If it's mars change the text to be more authentic
					if(i > 3){
						CustomTextTranslator[] traslators = currentPlanetTransform.GetChild(currentPlanetTransform.childCount - 2).GetChild(0).gameObject.GetComponents<CustomTextTranslator>();
						traslators[0].enabled = true;
						traslators[1].enabled = false;
					}
				}else{
					float alpha = 70f/255f;
					for(int j = 0; j < currentPlanetTransform.transform.childCount - 2; j++){
						Transform childPlanetOrBack = currentPlanetTransform.transform.GetChild(j);
						UnityEngine.UI.Image imgOfPlanet = childPlanetOrBack.GetComponent<UnityEngine.UI.Image>();
						if(imgOfPlanet != null){
							imgOfPlanet.color = new Color(1f, 1f, 1f, alpha);
						}else{
							foreach(Transform childImg in childPlanetOrBack){
								UnityEngine.UI.Image img = childImg.GetComponent<UnityEngine.UI.Image>();
								if(img != null){
									img.color = new Color(1f, 1f, 1f, alpha);
								}
							}
						}


					}

					//Hidding stars from the planet title
					Transform planetTitle = currentPlanetTransform.transform.GetChild(currentPlanetTransform.childCount - 1);
					currentPlanetTransform.transform.GetChild(currentPlanetTransform.transform.childCount - 2).GetChild(0).gameObject.SetActive(false);
					planetTitle.GetComponent<UnityEngine.UI.Image>().enabled = true;

					// Locked versus planets above index 3 switch to the second translator, the
					// reverse of the unlocked case.
					if(i > 3){
						CustomTextTranslator[] traslators = currentPlanetTransform.GetChild(currentPlanetTransform.childCount - 2).GetChild(0).gameObject.GetComponents<CustomTextTranslator>();
						traslators[0].enabled = false;
						traslators[1].enabled = true;

					}
				}


			}
		}

		//======================
		//Initializing indices
		//======================

		//Now we define the planet where will be parenter point to (We'll use that for consistency)
		if (firstInit){
			// A previously opened planet (not -1) wins over the highest unlocked one; for example,
			// lastOpenedPlanet 2 jumps the container to -1710.
			lastUnlockedCpmpaignPlanetIndex = MatchSettingsManager.lastOpenedPlanet != -1 ? MatchSettingsManager.lastOpenedPlanet : lastUnlockedCpmpaignPlanetIndex;
			MovePlanetsParenter(lastUnlockedCpmpaignPlanetIndex);
			firstInit = false;
		}
	}

	/// <summary>
	/// Only runs with more than one Rewired player. The mapped count is the joystick count + 1,
	/// capped at MaxPlayerCount, so two pads give 3 players. Each of them gets keyboard maps
	/// switched off, then the last one gets them back; only players in playersData can act in
	/// Update.
	/// </summary>
	void RemapControllers(){
		//Remapping controllers
		if(players.Count > 1){
			//0 is default joystick which handles + 1 empty joystick for keyboard
			int len = Input.GetJoystickNames().Length + 1;

			//we can play with 4 players max
			len = len > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : len;
			playersData = new PlayersData[len];
			for(int i = 0; i < len; i++){
				//Disabling all keyboard maps for players who play with controllers
				players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");

				//Initializing player data instance in the next step
				playersData[i]			= new PlayersData(players[i]);
			}
			//Last player plays with keyboard so we don't disable keyvorad maps for him
			players[len-1].controllers.maps.SetMapsEnabled(true, "Keyboard");
		}
	}



	/// <summary>
	/// Called lazily from Update rather than Start, so the player list is read only after
	/// ReInput.isReady is true.
	/// </summary>
	void Initialize(){
		players 						= ReInput.players.GetPlayers();
		IsInitialized = true;

		RemapControllers();
	}

	/// <summary>
	/// Re-enables the animators of planets from index 1 up whose flag for the current mode is set;
	/// it never disables any. Only on the first call, while the counter is still -1, does it select
	/// and enlarge planet 0.
	/// </summary>
	void MenuStartAnimationDone(){
		CanMoveNext = true;
		ShowBattleOptions = false;
		GameIsStarting = false;
		//After animation has done, we allow user to move and chose planet
		//Using this rather that animation events is more effecting because we don't know what will be the time of animation ending as it can be
		//either for variants canvas or chooselevel canvas
		//This func is invoked from animation array

		for(int i = 1; i < PlanetObjects.Length; i++){
			GameObject currentPlanet = PlanetObjects[i];
			if(SavesManager.GetInt((MatchSettingsManager.IsCampaign ? currentWorldUnlockDifficultyString : Globals.CurrentVersusUnlockedWorldString) + i.ToString(), 0) == 1){
				//Enabling the animator of current planet to be able to play animation			
				currentPlanet.GetComponentInChildren<Animator>().enabled = true;
			}
		}

		if (CurrentPlanetCounter == -1){
			CurrentPlanetCounter = 0;

			ChoosePlanet(true);
		}
	}

	/// <summary>
	/// Whooshes use source 1 and choose/move sounds use source 0, so the two kinds can overlap
	/// without cutting each other off.
	/// </summary>
	void PlayWhooshInSound(){
		if(WhooshInAudio){
			audioSources[1].clip = WhooshInAudio;
			audioSources[1].Play();
		}
	}

	void PlayWhooshOutSound(){
		if(WhooshOutAudio){
			audioSources[1].clip = WhooshOutAudio;
			audioSources[1].Play();
		}
	}

	void PlaychooseSound(){
		if(ChooseSound){
			audioSources[0].clip = ChooseSound;
			audioSources[0].Play();
		}
	}

	/// <summary>
	/// Negative indices are clamped to 0 before indexing PlanetMoveSounds.
	/// </summary>
	void PlayPlanetMoveSound(int index){
		index = index < 0 ? 0 : index;
		audioSources[0].clip = PlanetMoveSounds[index];
		audioSources[0].Play();
	}

	/// <summary>
	/// Routes to the next screen once the closing animation ends. Battle options and level select
	/// take priority and return early; the team deathmatch and campaign/game-mode paths fall
	/// through to the final line that disables this canvas.
	/// </summary>
	void MenuEndAnimationHasDone(){
		
		if(ShowBattleOptions){
			GetComponent<Canvas>().enabled = false;
			BattleOptionsCanvas.enabled = true;
			//Updating localized values due to managers loaded late
			BattleOptionsCanvas.GetComponent<BattleVariantsCanvas>().UpdateLocalizedTextes();

			BattleOptionsCanvas.gameObject.GetComponent<Animator>().SetTrigger("menu_in");

			return;
		}

		if(ShwLevelSelect){


			//Shoowing Choose level canvas
			GetComponent<Canvas>().enabled = false;

			ChooseLevelCanvas.enabled = true;
			ChooseLevelCanvas lCanvas = ChooseLevelCanvas.GetComponent<ChooseLevelCanvas>();
			//Setting current planet num value
			lCanvas.CurrentPlanetNumber = CurrentPlanetCounter;
			lCanvas.ZoomInAnim();

			return;

		}

		if (NavigatedFromTdmCanvas){
			TeamDeathMatchCanvas.enabled = true;
			TeamDeathMatchCanvas.GetComponent<ChooseTeam>().AnimIn();
		}else{
			//If level select was loaded from main menu we skip character select canvas and go straight to main menu
			if(SharedMenuManager.Instance.LoadLevelSelect){
				// Clears the remembered planet and level and the LoadLevelSelect flag, so later
				// visits start fresh.
				MatchSettingsManager.lastOpenedPlanet = -1;
				MatchSettingsManager.lastPlayedLevel = -1;
				SharedMenuManager.Instance.LoadLevelSelect = false;

				GetComponent<Canvas>().enabled = false;
				MainMenuCanvas.enabled = true;
				SharedMenuManager.Instance.MainMenuIsLoaded = true;

				CrownObject.SetActive(true);

				CrownObject.GetComponent<Animator>().SetTrigger("crown_in");

				MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
				CrownObject.GetComponent<ShowMenu>().MenuIsShown = true;


				return;
			}
			//if we are in a campaign so there is no need in game  selection
			if(MatchSettingsManager.IsCampaign){
				// Campaign skips game-mode choice and goes straight to character selection with
				// that menu's start flag cleared.
				ChoosePlayersCanvas.GetComponent<ChooseCharactersMenu>().GameIsStarting = false;
				ChoosePlayersCanvas.enabled = true;
			}else{
				ChooseGameModeCanvas.enabled = true;
				ChooseGameModeCanvas.gameObject.GetComponent<ChooseGameMode>().AnimationIn();
			}
		}
		GetComponent<Canvas>().enabled = false;
	}

	//Choose a planet and activeFlag is needed to determence size of a planet that is needed to be changed
	void ChoosePlanet(bool activeFlag){
		float SoughtScaleVar = activeFlag ? ScaleInVar : PrevScaleOutVars[CurrentPlanetCounter];
		string nextAminState = activeFlag ? "active" : "idle";
		Vector2 SoughtZoomVec = activeFlag ? ZoomInPositions[CurrentPlanetCounter] : ZoomOutPositions[CurrentPlanetCounter];

		PlanetObjects[CurrentPlanetCounter].GetComponentInChildren<Animator>().SetTrigger(nextAminState);

		//We get range text representation turning on and off depending on activeFlag
		PlanetObjects[CurrentPlanetCounter].transform.GetChild(0).GetChild(PlanetObjects[CurrentPlanetCounter].transform.GetChild(0).childCount - 1).gameObject.SetActive(activeFlag);

		//Change the scale value of planet itself
		PlanetObjects[CurrentPlanetCounter].transform.GetChild(0).transform.localScale = new Vector2(SoughtScaleVar, SoughtScaleVar);
	}

	/// <summary>
	/// A step needs the axis past the dead zone, an open latch, no slide in progress and a
	/// neighbour within 0..childCount-1. For example, at planet 2 pushing right gives previous 2,
	/// counter 3, direction -1 and target x -2565.
	/// </summary>
	void HorizontalChoose(float horizontal){

		if (horizontal > DeadZone && CanChooseHoeizontal && currentPlanetsMovementIndex == 0 && (CurrentPlanetCounter < PlanetsParenter.transform.childCount - 1)){

			CanChooseHoeizontal = false;

			// Post-increment stores the old index as previous before the counter moves.
			previousPlanetCounter = CurrentPlanetCounter++;	

			currentPlanetsMovementIndex = -1;

			PlayPlanetMoveSound(currentPlanetsMovementIndex);

			planetsParenterNextPositionToMove = new Vector2(- CurrentPlanetCounter * nextPlanetPosDelta, 0);
		}else if (horizontal < -DeadZone && CanChooseHoeizontal && currentPlanetsMovementIndex == 0 && (CurrentPlanetCounter > 0)){
			CanChooseHoeizontal = false;

			previousPlanetCounter = CurrentPlanetCounter--;

			//Next we defien the value by which the planetParenter game object should be moved
			//Attention this value can acieve maxmimum and minimum values so it must be checked
			currentPlanetsMovementIndex = 1;

			PlayPlanetMoveSound(currentPlanetsMovementIndex);
	
			planetsParenterNextPositionToMove = new Vector2(- CurrentPlanetCounter * nextPlanetPosDelta, 0);
		}

		//This parts handles joysticks logic for continuous movement in planets
		if(!infiniteScrollStart)
		{
			// The hold timer grows on every call while continuous scroll is off, including calls
			// with the axis inside the dead zone but not zero. After 0.3 s, InfiniteScrollMove
			// starts after 0.1 s and repeats every 0.01 s. If the axis is inside the dead zone at
			// that moment, the last recorded direction is reused.
			infiniteHorizontalScrollTimeCounter += Time.deltaTime;
			if(infiniteHorizontalScrollTimeCounter >= infiniteHorizontalScrollStartTime){
				//Checking on which side max deviation is
				//position on the right side
				if(horizontal > DeadZone){
					infinteScrollMoveIndex = 1;
				}else if(horizontal < -DeadZone){//position on the left side
					infinteScrollMoveIndex = -1;
				}

				//turning the flag of start continuous movemnt on
				infiniteScrollStart = true;
				//Triggering the method that is proved to continuous execution while value of joystick is remaining
				InvokeRepeating("InfiniteScrollMove", 0.1f, 0.01f);
			}
		}

		//checking if the joystick is released at all
		if(horizontal == 0){
			// Only an exact zero resets the latch and the timer and stops continuous scroll;
			// Update sends that zero once, when a player's stored input was non-zero.
			infiniteScrollStart = false;
			CanChooseHoeizontal = true;
			infiniteHorizontalScrollTimeCounter = 0;
			//Stopping thr repeating method cause joystick finished its moving
			if(IsInvoking("InfiniteScrollMove")){
				CancelInvoke("InfiniteScrollMove");
			}

		}
	}

	/// <summary>
	/// Same stepping as HorizontalChoose, but the direction comes from infinteScrollMoveIndex, and
	/// it still waits for currentPlanetsMovementIndex to return to 0, so each repeat fires only
	/// after the previous slide has snapped into place.
	/// </summary>
	void InfiniteScrollMove(){
		if (infinteScrollMoveIndex > DeadZone && infiniteScrollStart && currentPlanetsMovementIndex == 0 && (CurrentPlanetCounter < PlanetsParenter.transform.childCount - 1)){
			
			CanChooseHoeizontal = false;
			
			previousPlanetCounter = CurrentPlanetCounter++;	
			
			currentPlanetsMovementIndex = -1;
			
			PlayPlanetMoveSound(currentPlanetsMovementIndex);
			
			planetsParenterNextPositionToMove = new Vector2(- CurrentPlanetCounter * nextPlanetPosDelta, 0);
		}else if (infinteScrollMoveIndex < -DeadZone && infiniteScrollStart && currentPlanetsMovementIndex == 0 && (CurrentPlanetCounter > 0)){
			CanChooseHoeizontal = false;
			
			previousPlanetCounter = CurrentPlanetCounter--;

			//Next we defien the value by which the planetParenter game object should be moved
			//Attention this value can acieve maxmimum and minimum values so it must be checked
			currentPlanetsMovementIndex = 1;

			PlayPlanetMoveSound(currentPlanetsMovementIndex);
			
			planetsParenterNextPositionToMove = new Vector2(- CurrentPlanetCounter * nextPlanetPosDelta, 0);
		}
	}

	/// <summary>
	/// Instant version for the first open: it walks from planet 1 up to index, shrinking and idling
	/// each previous planet and enlarging each new one, and sets the position directly instead of
	/// lerping. With index 0 the loop never runs, and the counter stays as it was.
	/// </summary>
	void MovePlanetsParenter(int index){
		
		for(int i = 1; i <= index; i++){
			float BiggestPlanetScaleVar = 1.4f;//переменная отвецающая за большой мастаб планеты

			CurrentPlanetCounter = i;

			previousPlanetCounter = index == 0 ? 0 : CurrentPlanetCounter - 1;
			
			planetsParenterNextPositionToMove = new Vector2(- CurrentPlanetCounter * nextPlanetPosDelta, 0);

			// Only x changes here; the container keeps its current y.
			PlanetsParenter.transform.localPosition 								= new Vector2(planetsParenterNextPositionToMove.x, PlanetsParenter.transform.localPosition.y);

			//Handling sofugh and active planets colors
			if(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().enabled){
				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(false);
				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(1).gameObject.SetActive(false);
				
				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("idle");
			}else{
				
				if(!MatchSettingsManager.IsCampaign && SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + previousPlanetCounter, 0) == 0){
					PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(false);
				}
				
				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(1).gameObject.SetActive(false);
			}
			//Next vector2 is planet which sisze must bel cmpact as shrinking is planet is not needed as it is crated in its min scale
			PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).transform.localScale 	= new Vector3(1f, 1f, 1f);

			// The previous planet returns to scale 1 and the current one grows to 1.4.
			PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).transform.localScale 	= new Vector3(BiggestPlanetScaleVar, BiggestPlanetScaleVar, 1);

			// An enabled animator gets "active" and both text children. Otherwise, versus shows
			// child 0 with translator 1 when locked or translator 0 when unlocked, and campaign
			// shows nothing.
			if(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().enabled){
				PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("active");
				
				PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(true);
				PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(1).gameObject.SetActive(true);
			}else if(!MatchSettingsManager.IsCampaign){
				if(SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + CurrentPlanetCounter, 0) == 0){
					PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(true);
					PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[0].enabled = false;
					PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[1].enabled = true;
				}else{
					PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(true);
					PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[0].enabled = true;
					PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[1].enabled = false;
				}
			}
			

		}
	}

	/// <summary>
	/// Per-frame slide, active only while currentPlanetsMovementIndex is non-zero; it ends once the
	/// container is within 1 unit of the target.
	/// </summary>
	void MovePlanetsParenter(){
		//if current movement index != 0 that means that there is still movement between planets and parenter object needs to be moved

		if (currentPlanetsMovementIndex != 0){
			//we move planets parenter
			float speed = 20;
			float BiggestPlanetScaleVar = 1.4f;//переменная отвецающая за большой мастаб планеты

			if(infiniteScrollStart){
				speed *= 2;
			}

			// Lerp factor is 20 * deltaTime (40 during continuous scroll): at 60 fps about 0.33 of
			// the remaining distance per frame. Vector2.Lerp clamps the factor to 1, so very long
			// frames snap straight to the target; y is forced to 0.
			PlanetsParenter.transform.localPosition 								= Vector2.Lerp(PlanetsParenter.transform.localPosition, new Vector2(planetsParenterNextPositionToMove.x, 0), speed * Time.deltaTime);

			//Handling sofugh and active planets colors
			if(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().enabled){
				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(false);
				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(1).gameObject.SetActive(false);
				
				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("idle");
			}else{

				if(!MatchSettingsManager.IsCampaign && SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + previousPlanetCounter, 0) == 0){
					PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(false);
				}

				PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).childCount - 2).GetChild(1).gameObject.SetActive(false);
			}

			// A MoveTowards step of 20 exceeds any scale gap under 1, so both scales reach their
			// targets in a single call rather than animating.
			PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).transform.localScale 	= Vector3.MoveTowards(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).transform.localScale, new Vector3(1f, 1f, 1f), speed);
			// The current planet's new scale starts from the previous planet's scale, which was
			// just set to 1; the step of 20 still lands it on 1.4.
			PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).transform.localScale 		= Vector3.MoveTowards(PlanetsParenter.transform.GetChild(previousPlanetCounter).GetChild(0).transform.localScale, new Vector3(BiggestPlanetScaleVar, BiggestPlanetScaleVar, 1), speed);
			
			// Unlike the instant version, a planet with its animator disabled also gets child 1 of
			// its text holder shown here, in both modes.
			if(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().enabled){
				PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("active");
				
				PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(true);
				PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(1).gameObject.SetActive(true);
			}else{
				if(!MatchSettingsManager.IsCampaign){
					if(SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + CurrentPlanetCounter, 0) == 0){
						PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(true);
						PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[0].enabled = false;
						PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[1].enabled = true;
					}else{
						PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).gameObject.SetActive(true);
						PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[0].enabled = true;
						PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(0).GetComponents<CustomTextTranslator>()[1].enabled = false;
					}
				}
				PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).GetChild(PlanetsParenter.transform.GetChild(CurrentPlanetCounter).GetChild(0).childCount - 2).GetChild(1).gameObject.SetActive(true);
			}

			//Stopping Moving with deviation value
			if(currentPlanetsMovementIndex > 0){
				// Moving left the target x is higher, so the slide ends once x is within 1 unit
				// below it; for a target of -1710 that means x >= -1711. The position then snaps
				// exactly and the direction resets to 0.
				if(PlanetsParenter.transform.localPosition.x >= planetsParenterNextPositionToMove.x - 1f){
					PlanetsParenter.transform.localPosition 								= planetsParenterNextPositionToMove;

					currentPlanetsMovementIndex = 0;
				}
			}

			if(currentPlanetsMovementIndex < 0){
				// Mirror check for moving right: the slide ends once x is within 1 unit above the
				// target.
				if(PlanetsParenter.transform.localPosition.x <= planetsParenterNextPositionToMove.x + 1f){
					PlanetsParenter.transform.localPosition 								= planetsParenterNextPositionToMove;

					currentPlanetsMovementIndex = 0;
				}
			}
			
		}
	}

	// Update is called once per frame
	void Update () {
		
		// Exit if Rewired is not ready
		if(!ReInput.isReady || GameIsStarting || !GetComponent<Canvas>().enabled) return;

		// Needs ReInput.isReady, which the early return above guarantees.
		if(!IsInitialized){
			Initialize();
		}

		// Blocks input during the opening and closing animations.
		if(!CanMoveNext){
			return;
		}
		//Handling choosing
		foreach(Player player in players){
			//Choosing level
			if(player.GetButtonDown("Jump") || player.GetButtonDown("Start") || player.GetButtonDown("Fire")){
				// Only players present in playersData act; matching is done by Rewired player id.
				for(int i = 0; i < playersData.Length; i++){
					if(playersData[i].CurrentPlayer.id == player.id){
						//We can choose planet only if it is unlocked
						if(!MatchSettingsManager.OnlinePlaying){
							if(!MatchSettingsManager.IsCampaign){
								//we must produce random index if player chose "random"
								int maxElementNum = 4;//"Random" also as element
								if(SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + (PlanetObjects.Length - 2).ToString(), 0) == 1)
									maxElementNum += 1;

								if(SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + (PlanetObjects.Length - 1).ToString(), 0) == 1)
									maxElementNum += 1;
								
								if(player.controllers.joystickCount == 0){
									if(player.GetButtonDown("Jump")){
										CurrentPlanetCounter = Random.Range(0, maxElementNum);
									}
								}else if(player.GetButtonDown("Fire")){
									CurrentPlanetCounter = Random.Range(0, maxElementNum);
								}
								
								
								
								// A locked pick does nothing. An unlocked one plays the sound,
								// schedules StartGame in 3 seconds, closes the screen through the
								// last child, and freezes Update through GameIsStarting.
								if(SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + CurrentPlanetCounter.ToString(), 0) == 1){
									PlaychooseSound();
									StopPlanetSounds();
									Invoke("StartGame", 3f);
									transform.GetChild(transform.childCount - 1).GetComponent<OpenChooseCharacters>().CloseLevel();//Closing last element as this is is anim controller of ame above
									GameIsStarting = true;
									MatchSettingsManager.IsCampaign = false;
								}
							}else{
								// Proceeds unless Fire is the pressed button, though Start always
								// passes; so Jump or Start open level select, and Fire alone does
								// not.
								if(!player.GetButtonDown("Fire") || player.GetButtonDown("Start")){
									if(SavesManager.GetInt(currentWorldUnlockDifficultyString + CurrentPlanetCounter.ToString(), 0) == 1){
										//Playing sound called click
										PlaychooseSound();
										
										//Disabling input until peace of canvas isn't animated out
										CanMoveNext = false;

										// Read by MenuEndAnimationHasDone when the
										// "chooseplanetout" animation finishes.
										ShwLevelSelect = true;

										GetComponent<Animator>().SetTrigger("chooseplanetout");

										StopPlanetSounds();
									}
									
								}
							}

						}
					}
				}
			}

			//Showing Battle variants canvas
			if(player.GetButtonDown("WeaponDrop")){	
				// Battle options exist only outside campaign.
				if(!MatchSettingsManager.IsCampaign){
					for(int i = 0; i < playersData.Length; i++){
						if(playersData[i].CurrentPlayer.id == player.id){
							ShwLevelSelect = false;
							ShowBattleOptions = true;
							GetComponent<Animator>().SetTrigger("chooseplanetout");
							StopPlanetSounds();

							//Playing sound called click
							PlaychooseSound();
						}
					}
		
				}
			}
			
		}
		
		//Handling back
		foreach(Player player in players){
			// Back stores the current planet as the world number and clears ShwLevelSelect;
			// MenuEndAnimationHasDone then routes to team deathmatch, the main menu, character
			// select or game mode.
			if(player.GetButtonDown("Back")){
				for(int i = 0; i < playersData.Length; i++){
					if(playersData[i].CurrentPlayer.id == player.id){
						//Playing sound called click
						PlaychooseSound();
						
						GetComponent<Animator>().SetTrigger("chooseplanetout");
						
						MatchSettingsManager.CurrentWorldNumber = CurrentPlanetCounter;
						
						currentPlanetsMovementIndex = 0;
						ShwLevelSelect = false;
						CanMoveNext = false;

						StopPlanetSounds();
					}
				}
			}
		}


		//Handling horizontal choose
		foreach(Player player in players){
			//moving left and right
			float horizontal = player.GetAxisRaw("Move Horizontal");

			//Got horizontal
			if(horizontal != 0){
				// Stores each player's last axis value so a later zero can be sent once; the break
				// stops scanning once the matching entry is found.
				for(int i = 0; i < playersData.Length; i++){
					if(playersData[i].CurrentPlayer.id == player.id){
						HorizontalChoose(horizontal);
						
						playersData[i].CurrentHorizontalInput = horizontal;
						//Prevent processing other players
						break;
					}
				}
				//if horizontal is zerro that probably because we have just switched levels and unlocked some
			}else if(horizontal == 0){
				// A zero is forwarded only if this player's previous value was non-zero, so a
				// release resets the latch exactly once.
				for(int i = 0; i < playersData.Length; i++){
					if(playersData[i].CurrentPlayer.id == player.id && playersData[i].CurrentHorizontalInput != 0){
						HorizontalChoose(horizontal);
						
						playersData[i].CurrentHorizontalInput = horizontal;
						//Prevent processing other players
						break;
					}
				}
			}
		}
		
		// Runs every frame while input is allowed; it returns at once when no slide is in
		// progress.
		MovePlanetsParenter();

	}

	void StopPlanetSounds(){
	}

	/// <summary>
	/// Scene names are 1-based: planet 0 loads "GameScene_1". lastOpenedPlanet is read by
	/// InitPlanets on its first run so the menu can reopen on this planet.
	/// </summary>
	void StartGame(){
		MatchSettingsManager.lastOpenedPlanet = CurrentPlanetCounter;
		string levelName = "GameScene_" + (CurrentPlanetCounter + 1);
		MatchSettingsManager.CurrentWorldNumber = CurrentPlanetCounter;
		Application.LoadLevel(levelName);

		SharedMenuManager.Instance.IsInGame = true;

	}

}
