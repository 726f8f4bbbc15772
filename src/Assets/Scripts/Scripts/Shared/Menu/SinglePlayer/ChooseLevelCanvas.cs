/*
 * Runs the campaign level picker for one planet, where each planet is a child of this canvas that
 * holds a row of level objects under a locks container. ZoomInAnim opens a planet: it reads the
 * unlock flags for the current difficulty, shows or hides each lock overlay and restores the last
 * selection. Update then reads Rewired input from every player. Horizontal pushes step the
 * selection, and MoveLocksParenter slides the row toward its target each frame. Confirm on an
 * unlocked level calls StartGame after a delay. Back plays the out animation, and
 * MenuAnimationDone(1) then hands control back to the planet canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class ChooseLevelCanvas: MonoBehaviour
{

	public Canvas ChooseCharacterCanvas;
	public Canvas ChoosePlanetCanvas;
	
	/// <summary>
	/// Axis magnitude a stick must pass before a push counts as a step.
	/// </summary>
	private const float DeadZone = 0.7f;
	/// <summary>
	/// Cleared after each step and set again only when the axis returns to exactly 0, so one push
	/// moves one level.
	/// </summary>
	private bool CanChoosehorizontal = true;

	//REWIRED
	private bool IsInitialized;
	private IList<Player> players = null;
	private PlayersData[] playersData;

	public AudioClip WhooshInAudio;
	public AudioClip WhooshOutAudio;
	public AudioClip[] PlanetMoveSounds;
	public AudioClip ClickAudio;
	public AudioClip ChooseAudio;


	/// <summary>
	/// Index 0 plays click, choose and move sounds, and index 1 plays whooshes, so the object needs
	/// at least two AudioSources.
	/// </summary>
	AudioSource[] audioSources;

	private bool CanChooseVertical;
	private bool CanMoveNext;
	/// <summary>
	/// 0 while the row is at rest. -1 while sliding to a higher level, 1 while sliding to a lower
	/// one. New steps are refused until it is 0 again.
	/// </summary>
	private int currentLevelMovementIndex;
	private bool GameIsStarting;
	public int CurrentPlanetNumber;
	
	private int currentLevelCounter;
	private int previousLevelCounter;

	public Vector2 SoundVolumeLimit;
	private Transform[] LevelObjectsArray;
	private Transform LocksGameObject;
	/// <summary>
	/// Horizontal spacing between level slots; level n sits at x = -n * 1100.
	/// </summary>
	private float nextLockDeltaX = 1100;
	private GameObject ArrowsObject;
	
		// Use this for initialization
	void Start () 
	{

		audioSources = GetComponents<AudioSource> ();
		CorrectSoundVolume (GlobalGameSoundManager.GetSoundVolume());
	}
	
	private void PlayWhooshInSound()
	{
		if (WhooshInAudio) 
		{
			audioSources[1].clip = WhooshInAudio;
			audioSources[1].Play();
		}
	}

	private void PlayWhooshOutSound()
	{
		if (WhooshOutAudio) 
		{
			audioSources[1].clip = WhooshOutAudio;
			audioSources[1].Play();
		}
	}

	private void PlayClickSound()
	{
		if (ClickAudio) 
		{
			audioSources[0].clip = ClickAudio;
			audioSources[0].Play();
		}
	}

	private void PlayChooseSound()
	{
		if (ChooseAudio) 
		{
			audioSources[0].clip = ChooseAudio;
			audioSources[0].Play();
		}
	}

	private void PlayPlanetMoveSound(int index)
	{
		// Negative indices clamp to 0, so a step right (-1) plays PlanetMoveSounds[0] and a step
		// left (1) plays PlanetMoveSounds[1].
		index = index < 0 ? 0 : index;

		audioSources [0].clip = PlanetMoveSounds [index];
		audioSources [0].Play ();
	}
	
	/// <summary>
	/// Shrinks every level except index 0 and hides the lock overlay on each unlocked one. The
	/// selection lands on the highest unlocked index, or on lastPlayedLevel when that is not -1.
	/// </summary>
	private void ResetLevelSelect()
	{
		LevelObjectsArray [currentLevelCounter].localScale = new Vector3 (1, 1, 1);
		for (int i = 1; i < LevelObjectsArray.Length; i++) 
		{ 
			LevelObjectsArray[i].localScale = new Vector3(inactiveLevelScale, inactiveLevelScale, inactiveLevelScale);
			// Unlock flags are saved under prefix + planet + "_" + level, and a value of 1 means
			// unlocked; for example planet 2, level 4 reads prefix + "2_4".
			if(SavesManager.GetInt(currentLevelUnlockDifficultyString + CurrentPlanetNumber.ToString() + "_" + i.ToString(), 0) == 1)
			{
				LevelObjectsArray[i].GetChild(LevelObjectsArray[i].childCount - 1).gameObject.SetActive(false);

				currentLevelCounter = i;
				previousLevelCounter = currentLevelCounter - 1;
				int temp = MatchSettingsManager.lastPlayedLevel;
				currentLevelCounter = temp == -1 ? currentLevelCounter : temp;
				// Places the row instantly with no slide, using the counter chosen just above.
				MoveLocksParenterToIndex(currentLevelCounter, false);
			}
		}
	}

	private void CorrectSoundVolume(float newVolume)
	{
		foreach(AudioSource audioSource in audioSources)
		{
			float finalVolume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;

			audioSource.volume = finalVolume; 
		}
	}

	/// <summary>
	/// One player is created per joystick plus one, capped at Globals.MaxPlayerCount; for example
	/// two joysticks give three players. Keyboard maps are turned off for all of them and back on
	/// for the last one only.
	/// </summary>
	private void RemapControllers()
	{
		if (players.Count > 1) 
		{
			int playersCount = Input.GetJoystickNames().Length + 1;
			
			playersCount = playersCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playersCount;
			playersData = new PlayersData[playersCount];

			for (int i = 0; i < playersCount; i++) 
			{
					players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
					playersData[i] = new PlayersData(players[i]);
				
			}
		
			players[playersCount-1].controllers.maps.SetMapsEnabled(true, "Keyboard");
		}
	}

	void Initialize()
	{
		players = ReInput.players.GetPlayers();
		IsInitialized = true;
		RemapControllers ();
	}

	private Vector2 LocksParenterNextPositionToMove = Vector2.zero;
	private float inactiveLevelScale = 0.7f;

	void Update () 
	{
		// Input is ignored until Rewired is ready, once a level launch has begun, and while this
		// canvas is hidden.
		if (!ReInput.isReady || GameIsStarting || !GetComponent<Canvas>().enabled)
			return;

		if (!IsInitialized)
			Initialize();

		// CanMoveNext is set by MenuAnimationDone(0), so input waits for the in animation to
		// finish.
		if (!CanMoveNext)
			return;

		foreach(var player in players)
		{
			// Players with a joystick confirm with "Jump", and keyboard-only players confirm with
			// "Fire".
			string buttonStr = player.controllers.joystickCount > 0 ? "Jump" : "Fire";

			if(player.GetButtonDown(buttonStr))
			{
				
				// Only players that have an entry in playersData are acted on.
				foreach(var playerData in playersData)
				{
					if(playerData.CurrentPlayer.id != player.id)
					{
						continue;
					}


					if(!MatchSettingsManager.OnlinePlaying && 
					   SavesManager.GetInt(currentLevelUnlockDifficultyString + CurrentPlanetNumber.ToString() + "_" + currentLevelCounter.ToString(), 0) == 1)
					{
						MatchSettingsManager.IsCampaign = true;
						// GameIsStarting makes Update return early from now on, so a second press
						// cannot schedule StartGame twice during the 3-second close animation.
						GameIsStarting = true;
						transform.GetChild (transform.childCount - 1).GetComponent<OpenChooseCharacters> ().CloseLevel ();
						Invoke ("StartGame", 3.0f);
					}
				}
				
				

			}
		}

		foreach(var player in players)
		{
			if(player.GetButtonDown("Back"))
			{
				
				foreach(var playerData in playersData)
				{
					if(playerData.CurrentPlayer.id != player.id)
					{
						continue;
					}

					// Input stops until the out animation reports back through MenuAnimationDone.
					CanMoveNext = false;
					transform.GetChild(CurrentPlanetNumber).gameObject.GetComponent<Animator>().SetTrigger("menuOut");

					PlayChooseSound();
					PlayWhooshOutSound();
					ArrowsObject.SetActive(false);
				}
				
				
				
			}
		}
		
		foreach(var player in players)
		{
			var horizontalInput = player.GetAxisRaw("Move Horizontal");
			
			if(horizontalInput != 0.0f)
			{
				foreach(var playerData in playersData)
				{
					if(playerData.CurrentPlayer.id != player.id)
					{
						continue;
					}
					HorizontalChoose(horizontalInput);
					playerData.CurrentHorizontalInput = horizontalInput;
					
					break;
					
				}
				
			}
			
			// A zero axis is passed on once, only if this player's last recorded input was
			// nonzero, so HorizontalChoose(0) runs once to clear the step lock and the hold timer.
			if(horizontalInput == 0.0f)
			{
				foreach(var playerData in playersData)
				{
					if(playerData.CurrentPlayer.id != player.id || playerData.CurrentHorizontalInput == 0.0f)
					{
						continue;
					}
					HorizontalChoose(horizontalInput);
					playerData.CurrentHorizontalInput = horizontalInput;
					
					break;
					
				}
				
			}
		}

		MoveLocksParenter ();
	}
	
	/// <summary>
	/// Steps one level per push when the row is at rest, and sets the slide target at -counter *
	/// 1100; for example moving to level 3 targets x = -3300. When the stick stays away from zero
	/// for 0.3 s, auto-scroll starts.
	/// </summary>
	void HorizontalChoose(float horizontal)
	{
		if (horizontal > DeadZone && CanChoosehorizontal) 
		{
			if(currentLevelMovementIndex == 0 && currentLevelCounter < LevelObjectsArray.Length - 1)
			{
				CanChoosehorizontal = false;
				previousLevelCounter = currentLevelCounter++;
				currentLevelMovementIndex = -1;
				PlayPlanetMoveSound(currentLevelMovementIndex);
				LocksParenterNextPositionToMove = new Vector2 (-currentLevelCounter * nextLockDeltaX, LocksGameObject.transform.localPosition.y);
			}
		}
		else if(horizontal < -DeadZone && CanChoosehorizontal && currentLevelMovementIndex == 0)
		{
			if(currentLevelMovementIndex == 0 && currentLevelCounter > 0)
			{
				CanChoosehorizontal = false;
				previousLevelCounter = currentLevelCounter--;
				currentLevelMovementIndex = 1;
				PlayPlanetMoveSound(currentLevelMovementIndex);
				LocksParenterNextPositionToMove = new Vector2 (-currentLevelCounter * nextLockDeltaX, LocksGameObject.transform.localPosition.y);
			}
			
		}

		// The hold time builds only from frames with nonzero input, because the zero-input call
		// resets it at the end.
		if (!infiniteScrollStart) 
		{
			infiniteHorizontalScrollTimeCounter += Time.deltaTime;
			
			if(infiniteHorizontalScrollTimeCounter >= infiniteHorizontalScrollStartTime)
			{
				if(horizontal > DeadZone)
				{
					infinteScrollMoveIndex = 1;
				}
				else if(horizontal < -DeadZone)
				{
					infinteScrollMoveIndex = -1;
				}
				
				infiniteScrollStart = true;
				
				// InfiniteScrollMove then runs every 0.01 s, but it can only step once the current
				// slide has finished and currentLevelMovementIndex is back to 0.
				InvokeRepeating ("InfiniteScrollMove", 0.1f, 0.01f);
			}
		}

		if (horizontal == 0) 
		{
			infiniteScrollStart = false;
			CanChoosehorizontal = true;
			infiniteHorizontalScrollTimeCounter = 0;
			if(IsInvoking("InfiniteScrollMove"))
				CancelInvoke("InfiniteScrollMove");
		}
	}

	private float infiniteHorizontalScrollStartTime = 0.3f;
	private bool infiniteScrollStart;
	private int infinteScrollMoveIndex;
	private float infiniteHorizontalScrollTimeCounter;
	private string currentLevelUnlockDifficultyString = string.Empty;
	private string currentWorldUnlockDifficultyString = string.Empty;

	/// <summary>
	/// Works like a single step, using the direction stored when auto-scroll began. The values ±1
	/// pass the ±0.7 DeadZone test.
	/// </summary>
	private void InfiniteScrollMove()
	{
		if (infinteScrollMoveIndex > DeadZone && infiniteScrollStart)
		{
			if(currentLevelMovementIndex == 0 && currentLevelCounter < LevelObjectsArray.Length - 1)
			{
				CanChoosehorizontal = false;
				previousLevelCounter = currentLevelCounter++;
				currentLevelMovementIndex = -1;
				PlayPlanetMoveSound(currentLevelMovementIndex);
				LocksParenterNextPositionToMove = new Vector2 (-currentLevelCounter * nextLockDeltaX, LocksGameObject.transform.localPosition.y);
			}
		}
		else if(infinteScrollMoveIndex < -DeadZone && infiniteScrollStart && currentLevelMovementIndex == 0)
		{
			if(currentLevelMovementIndex == 0 && currentLevelCounter > 0)
			{
				CanChoosehorizontal = false;
				previousLevelCounter = currentLevelCounter--;
				currentLevelMovementIndex = 1;
				PlayPlanetMoveSound(currentLevelMovementIndex);
				LocksParenterNextPositionToMove = new Vector2 (-currentLevelCounter * nextLockDeltaX, LocksGameObject.transform.localPosition.y);
			}
			
		}
	}

	void VerticalChoose(float vertical)
	{
		if (vertical > DeadZone && CanChooseVertical) 
		{
			CanChoosehorizontal = false;
			PlayClickSound();
		}
		else if(vertical < -DeadZone && CanChoosehorizontal)
		{
			CanChoosehorizontal = false;
			PlayClickSound();
		}
		
		if (vertical == 0) 
		{
			CanChoosehorizontal = true;
		}
	}

	/// <summary>
	/// Each frame during a slide, the row eases toward its target by lerpMoveSpeed * deltaTime, and
	/// the move speed doubles while auto-scrolling. The new level scales toward 1 and the old one
	/// toward inactiveLevelScale.
	/// </summary>
	void MoveLocksParenter()
	{
		if (currentLevelMovementIndex != 0) 
		{
			float lerpMoveSpeed = 20.0f;
			float currentMoveDelta = 1.4f;
			lerpMoveSpeed = infiniteScrollStart ? lerpMoveSpeed * 2.0f : lerpMoveSpeed;

			Transform currentLevelTransform = LocksGameObject.GetChild(currentLevelCounter);
			Transform previousLevelTransform = LocksGameObject.GetChild(previousLevelCounter);
			
			LocksGameObject.localPosition = Vector2.Lerp(LocksGameObject.transform.localPosition, new Vector2(LocksParenterNextPositionToMove.x,0), lerpMoveSpeed * Time.deltaTime);
			
			currentLevelTransform.transform.localScale = Vector2.Lerp(currentLevelTransform.transform.localScale, new Vector2(1, 1), lerpMoveSpeed * Time.deltaTime);
			previousLevelTransform.transform.localScale = Vector2.Lerp(previousLevelTransform.transform.localScale, new Vector2(inactiveLevelScale, inactiveLevelScale), lerpMoveSpeed * Time.deltaTime);
			
			RefreshArrows();
			
			// A positive index means the row is moving right toward a larger x. When it comes
			// within 1 unit of the target it snaps there and the slide ends.
			if(currentLevelMovementIndex > 0)
			{
				if(LocksGameObject.localPosition.x >= LocksParenterNextPositionToMove.x - 1.0f)
				{
					LocksGameObject.localPosition = LocksParenterNextPositionToMove;
					currentLevelMovementIndex = 0;
				}
			}
			
			// A negative index means the row is moving toward a smaller x, so the snap test uses
			// the other side of the target.
			if(currentLevelMovementIndex < 0)
			{
				if(LocksGameObject.localPosition.x <= LocksParenterNextPositionToMove.x + 1.0f)
				{
					LocksGameObject.localPosition = LocksParenterNextPositionToMove;
					currentLevelMovementIndex = 0;
				}
			}
		}
	}

	/// <summary>
	/// Places the row and scales the level slots at once, with no slide. With resetFlag the row
	/// goes to x 0 and the selection to level 0, while previousLevelCounter stays as it was.
	/// </summary>
	void MoveLocksParenterToIndex(int indexToMove, bool resetFlag)
	{
		if (resetFlag) 
		{
			LocksParenterNextPositionToMove = new Vector2 (0, LocksGameObject.transform.localPosition.y);
		} 
		else 
		{
			LocksParenterNextPositionToMove = new Vector2 (-indexToMove * nextLockDeltaX, LocksGameObject.transform.localPosition.y);
		}
		
		LocksGameObject.localPosition = LocksParenterNextPositionToMove;


		if (resetFlag) 
		{
			currentLevelCounter = 0;
		}
		
		Transform currentLevelTransform = LocksGameObject.GetChild(currentLevelCounter);
		Transform previousLevelTransform = LocksGameObject.GetChild(previousLevelCounter);
		
		currentLevelTransform.transform.localScale = new Vector2(1, 1);
		previousLevelTransform.transform.localScale = new Vector2(inactiveLevelScale, inactiveLevelScale);

		RefreshArrows();

	}
	
	public void ZoomInAnim()
	{
		// The game difficulty picks the save-key prefixes, so each difficulty keeps its own unlock
		// progress.
		currentLevelUnlockDifficultyString = Globals.CampaignLevelUnlockKeys[(int)MatchSettingsManager.GameDifficulty];
		currentWorldUnlockDifficultyString = Globals.CampaignWorldUnlockKeys[(int)MatchSettingsManager.GameDifficulty];

		// The planet child is expected to hold the arrows at child 1, the locks container third
		// from last, and, in each level object, a lock overlay as its last child.
		ArrowsObject = transform.GetChild (CurrentPlanetNumber).GetChild (1).gameObject;
		LocksGameObject = transform.GetChild (CurrentPlanetNumber).GetChild (transform.GetChild (CurrentPlanetNumber).childCount - 3);

		int worldsLenght = ChoosePlanetCanvas.GetComponent<ChoosePlanetCanvas>().PlanetObjects.Length;
		
		LevelObjectsArray = new Transform[LocksGameObject.childCount];
		for (int i = 0; i < LevelObjectsArray.Length; i++) 
		{
			LevelObjectsArray[i] = LocksGameObject.transform.GetChild(i);

			if(SavesManager.GetInt(currentLevelUnlockDifficultyString + CurrentPlanetNumber.ToString() + "_" + i.ToString(), 0) == 1)
			{
				LevelObjectsArray[i].transform.GetChild(LevelObjectsArray[i].childCount - 1).gameObject.SetActive(false);
			}
			else
			{
				LevelObjectsArray[i].transform.GetChild(LevelObjectsArray[i].childCount - 1).gameObject.SetActive(true);
			}
		}
		
		transform.GetChild(CurrentPlanetNumber).gameObject.SetActive(true);
		transform.GetChild(CurrentPlanetNumber).gameObject.GetComponent<Animator>().SetTrigger("menuIn");
		PlayWhooshInSound();

		ResetLevelSelect ();
	}

	/// <summary>
	/// Receives 0 when the in animation is done and 1 when the out animation is done. With 1 it
	/// hides this canvas, shows the planet picker and resets this picker to planet 0, level 0.
	/// </summary>
	public void MenuAnimationDone (int menuInOut)
	{
		CanMoveNext = menuInOut == 0 ? true : false;
		
		if (menuInOut == 1) 
		{
			GetComponent<Canvas>().enabled = false;
			ChoosePlanetCanvas choosePlanetCanvas = ChoosePlanetCanvas.GetComponent<ChoosePlanetCanvas>();
			choosePlanetCanvas.GetComponent<Canvas>().enabled = true;
			choosePlanetCanvas.ZoomInAnim();
			transform.GetChild(CurrentPlanetNumber).gameObject.SetActive(false);
			CurrentPlanetNumber = 0;
			MoveLocksParenterToIndex(0, true);
			
		}
		
		ArrowsObject.SetActive(CanMoveNext);
		
		RefreshArrows ();
	}
	
	/// <summary>
	/// Child 0 is hidden on the first level and child 1 on the last. A single-level row counts as
	/// the first level.
	/// </summary>
	void RefreshArrows()
	{
		if(currentLevelCounter == 0)
		{
			ArrowsObject.transform.GetChild(0).gameObject.SetActive(false);
			ArrowsObject.transform.GetChild(1).gameObject.SetActive(true);
		}
		else if(currentLevelCounter == LevelObjectsArray.Length - 1)
		{
			ArrowsObject.transform.GetChild(0).gameObject.SetActive(true);
			ArrowsObject.transform.GetChild(1).gameObject.SetActive(false);
		}
		else
		{
			ArrowsObject.transform.GetChild(0).gameObject.SetActive(true);
			ArrowsObject.transform.GetChild(1).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Records the planet and level so ResetLevelSelect reopens on them later. Scene names are
	/// 1-based, so planet 0 loads "GameScene_1".
	/// </summary>
	void StartGame()
	{
		BattleOptionsManager.instance.ResetBattleOptionsManager ();
		MatchSettingsManager.lastOpenedPlanet = CurrentPlanetNumber;
		MatchSettingsManager.lastPlayedLevel = currentLevelCounter;
		string sceneName = "GameScene_" + (CurrentPlanetNumber + 1);
		MatchSettingsManager.CurrentWorldNumber = CurrentPlanetNumber;
		MatchSettingsManager.CurrentCampaignLevelNumber = currentLevelCounter;
		Application.LoadLevel (sceneName);
		SharedMenuManager.Instance.IsInGame = true;
	}
	
}
