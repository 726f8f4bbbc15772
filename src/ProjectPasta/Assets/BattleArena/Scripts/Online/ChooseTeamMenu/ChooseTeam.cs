/*
 * Runs a team-selection menu screen. Once its canvas is enabled, the in-animation callback has
 * allowed movement and Rewired is ready, Update initializes the players once and then polls input
 * every frame. In local play there is one choose box per registered player, moved by that player's
 * horizontal axis. Online, boxes come from buffered RPCs and only the local player's box takes
 * input. After each move the code decides whether the start prompt shows; Start or Back plays the
 * out animation, whose callback either starts the game or returns to the game-mode menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using SmartLocalization;

using UnityEngine.SceneManagement;

public class ChooseTeam : MonoBehaviour
{

	/// <summary>
	/// Gates Update. It is set true only by the animation callback for an in-animation, and cleared
	/// by AnimIn, AnimOut and the online host's Start press.
	/// </summary>
	bool CanMoveNext = false;
	[SerializeField] Canvas ChoosePlayerCanvasObj;
	bool IsInitialized = false;
	IList<Rewired.Player> players;
	List<GameObject> PlayerSets;
	public GameObject ChooseBoxesSet;
	public GameObject[] PlayerBoxes;
	int TotalControllersCount;
	public GameObject PressStartGameObject;
	public GameObject ChooseGameModeCanvas;


	private AudioSource[] audioSources;
	public AudioClip MenuChooseClickSound;
	public AudioClip StartGameSound;
	public AudioClip WhooshInSound;
	public AudioClip whooshOutSound;
	/// <summary>
	/// x is the volume at global volume 0 and y the volume at global volume 1, with a linear map
	/// between them.
	/// </summary>
	public Vector2 SoundVolumeLimit;



	int OnlineChooseBoxCounter;
	/// <summary>
	/// Set by Start (true) or Back (false) before AnimOut. It decides whether the out animation
	/// skips the whoosh and whether its callback starts the game or goes back.
	/// </summary>
	bool goNextMenuScreen;

	[Header("CustomMatchMenu")]
	public Transform[] TDMMainFrames;

	void Start()
	{
		OnlineChooseBoxCounter = 0;
		PlayerSets = new List<GameObject> ();
		audioSources = GetComponents<AudioSource> ();
		CorrectSoundVolume (GlobalGameSoundManager.GetSoundVolume ());


	}

	/// <summary>
	/// The guards run in this order, so Initialize runs once, on the first frame that passes them
	/// all.
	/// </summary>
	void Update ()
	{
		if(!gameObject.GetComponent<Canvas>().enabled)
			return;

		if(CanMoveNext == false)
			return;

		if(!ReInput.isReady)
			return;

		if (IsInitialized == false) {
			Initialize ();
		}
	
		GetInput ();
	}

	/// <summary>
	/// Gives every source the same volume. Example: limits (0.2, 0.8) and newVolume 0.5 give 0.2 +
	/// 0.6 * 0.5 = 0.5.
	/// </summary>
	public void CorrectSoundVolume(float newVolume){
		foreach (AudioSource a in audioSources) {
			float volume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
			a.volume = volume;
		}
	}

	/// <summary>
	/// Whooshes use audioSources[1] and clicks or start sounds use [0], so the object needs at
	/// least two AudioSource components.
	/// </summary>
	void PlayWhooshInSound(){

		if (WhooshInSound){
			CorrectSoundVolume (GlobalGameSoundManager.GetSoundVolume ());
			audioSources [1].clip = WhooshInSound;
			audioSources[1].Play();
		}
	}

	void PlayWhooshOutSound(){
		
		if (whooshOutSound){
			CorrectSoundVolume (GlobalGameSoundManager.GetSoundVolume ());
			audioSources [1].clip = whooshOutSound;
			audioSources[1].Play();
		}
	}

	void PlayStartGameSound(){
	
		if (StartGameSound){
			CorrectSoundVolume (GlobalGameSoundManager.GetSoundVolume ());
			audioSources[0].clip = StartGameSound;
			audioSources[0].Play();
		}
	}

	/// <summary>
	/// GetPlayers(false) leaves out Rewired's System player, so players[0] is the first real
	/// player.
	/// </summary>
	void Initialize()
	{
		TotalControllersCount = GlobalPlayersManager.Instance.PlayerIds.Count;
		players = ReInput.players.GetPlayers(false);
		IsInitialized = true;
		RemapControllers ();
	}

	/// <summary>
	/// Sends the local CurrentCharacterPlayerId and a freshly allocated view ID to everyone,
	/// buffered so peers that connect later also create the box.
	/// </summary>
	public void InstantiateOnlineChooseBox(int playerId)
	{
		NetworkViewID viewID = Network.AllocateViewID ();
		GetComponent<NetworkView> ().RPC ("InstantiateOnlineChooseBoxRPC", RPCMode.AllBuffered, 
			OnlineGlobalPlayersManager.instance.CurrentCharacterPlayerId, viewID);
	}

	[RPC]
	void InstantiateOnlineChooseBoxRPC(int playerId, NetworkViewID viewId)
	{

		// Stacks boxes 180 units apart by player id: player 0 at y 50, player 1 at -130, player 2
		// at -310.
		float startPosY = 50;
		float posYdelta = 180;
		startPosY -= playerId * posYdelta;

		GameObject onlineChooseBox = Instantiate(PlayerBoxes[playerId],Vector3.zero,Quaternion.identity) as GameObject;
		onlineChooseBox.transform.SetParent (ChooseBoxesSet.transform);
		onlineChooseBox.transform.localPosition = new Vector3 (0, startPosY, 0);
		onlineChooseBox.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
		onlineChooseBox.GetComponentInChildren<Text>().text = "Player - " + (playerId + 1);
		// Activates the child at index playerId under the box's first grandchild to mark which
		// player the box belongs to.
		onlineChooseBox.transform.GetChild (0).GetChild (0).GetChild (playerId).gameObject.SetActive (true);
		onlineChooseBox.GetComponent<BoxChoose> ().OnlinePlayerId = playerId;
		PlayerSets.Add (onlineChooseBox);
		OnlineChooseBoxCounter ++;
		onlineChooseBox.GetComponent<NetworkView> ().viewID = viewId;

		// Boxes of remote players get BoxChoose disabled, so only the owner's box reacts locally.
		if (playerId != OnlineGlobalPlayersManager.instance.CurrentCharacterPlayerId)
			onlineChooseBox.GetComponent<BoxChoose> ().enabled = false;
	}

	public void InstantiateBoxes()
	{
		float startPosY = 50;
		float posYdelta = 180;
		TotalControllersCount = GlobalPlayersManager.Instance.PlayerIds.Count;

		// FinalPlayersAndIds maps a character name to a player id; the menu is found by the scene
		// object name "ChoosePlayerMenu".
		Dictionary<string,int> chooseMenuCharactersDict = GameObject.Find ("ChoosePlayerMenu").GetComponent<ChooseCharactersMenu> ().FinalPlayersAndIds;

		for (int i = 0; i < TotalControllersCount; i++) {
			GameObject newChooseBox = Instantiate(PlayerBoxes[GlobalPlayersManager.Instance.PlayerIds[i].playerId],Vector3.zero,Quaternion.identity) as GameObject;
			List<string> names = new List<string> ();
			foreach (string key in chooseMenuCharactersDict.Keys)
				names.Add (key);

			// Looks for the character name whose id equals this player's id and activates the
			// child with that name; if none matches, no character child is shown.
			for (int j = 0; j < chooseMenuCharactersDict.Count; j++) {
				int id = chooseMenuCharactersDict [names [j]];
				if (id == GlobalPlayersManager.Instance.PlayerIds [i].playerId) {
					newChooseBox.transform.GetChild(0).GetChild(0).FindChild (names [j]).gameObject.SetActive (true);
					break;
				}
			}

			newChooseBox.transform.SetParent (ChooseBoxesSet.transform);
			newChooseBox.transform.localPosition = new Vector3 (0, startPosY, 0);
			newChooseBox.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
			newChooseBox.GetComponent<BoxChoose>().globalPlayer = GlobalPlayersManager.Instance.PlayerIds[i];
			newChooseBox.GetComponentInChildren<Text>().text = LanguageManager.Instance.GetTextValue("LocalGame.Player") + " - " + (GlobalPlayersManager.Instance.PlayerIds[i].player.id + 1);
			startPosY -= posYdelta;
			PlayerSets.Add (newChooseBox);
		}
	}

	/// <summary>
	/// With more than one player, the first jCount players (joystick count + 1, capped at
	/// MaxPlayerCount) lose their keyboard maps, and those with no joystick get them back. Example:
	/// 2 joysticks give jCount 3, so players 0 to 2 are processed and keyboard stays only on a
	/// player without a pad.
	/// </summary>
	void RemapControllers()
	{
		if(players.Count > 1){
			int jCount = Input.GetJoystickNames().Length + 1;
			jCount = jCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : jCount;
			for (int i = 0; i < jCount; i++) {
				players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
				if (players[i].controllers.joystickCount == 0) {
					players[i].controllers.maps.SetMapsEnabled(true, "Keyboard");
				}
			}
		}
	}

	void GetInput()
	{

		// Only the server's first player can start online, and only while the prompt shows.
		// Otherwise the box whose OnlinePlayerId is the local player's follows players[0]'s axis.
		if (MatchSettingsManager.OnlinePlaying) {
			if (Network.isServer && players [0].GetButtonDown ("Start") && PressStartGameObject.activeSelf) {
				CanMoveNext = false;
				GetComponent<NetworkView> ().RPC ("PrepareToGameStartRPC", RPCMode.AllBuffered, 
					GetComponent<NetworkView> ().viewID);
			} else {
				for (int i = 0; i < PlayerSets.Count; i++) {
					BoxChoose currentBoxChoose = PlayerSets [i].GetComponent<BoxChoose> ();
					if (OnlineGlobalPlayersManager.instance.CurrentCharacterPlayerId == currentBoxChoose.OnlinePlayerId) {
						float HorizontalAxis = players [0].GetAxisRaw ("Move Horizontal");
						MoveBoxWithIndex (i, HorizontalAxis);
					}
				}
			}
		} else {
			// Box i is driven by player i because InstantiateBoxes added the boxes in PlayerIds
			// order.
			for (int i = 0; i < GlobalPlayersManager.Instance.PlayerIds.Count; i ++) {
				if(PressStartGameObject.activeSelf && GlobalPlayersManager.Instance.PlayerIds[i].player.GetButtonDown("Start")){

					AnimOut ();
					goNextMenuScreen = true;
					PlayStartGameSound ();

				}
				if(GlobalPlayersManager.Instance.PlayerIds[i].player.GetButtonDown("Back")){

					goNextMenuScreen = false;
					PlayStartGameSound ();
					AnimOut ();

				}
				float HorizontalAxis = GlobalPlayersManager.Instance.PlayerIds[i].player.GetAxisRaw("Move Horizontal");
				MoveBoxWithIndex (i, HorizontalAxis);
			}
		}
	}


	/// <summary>
	/// Moves one box, then recomputes whether the start prompt should show.
	/// </summary>
	void MoveBoxWithIndex(int boxIndex, float HorizontalAxis)
	{
		if(PlayerSets.Count == 0) return;

		bool canStartGame = false;
		bool checkForPressStart = true;
		GameObject currentBoxObj = PlayerSets[boxIndex];
		BoxChoose currentBoxChoose = currentBoxObj.GetComponent<BoxChoose>();
		currentBoxChoose.ChooseBox(HorizontalAxis);

		// On the server, the prompt appears when two boxes are both off centre (x != 0) and at
		// different x. Example: boxes at -200, 0 and 200 show it, because -200 and 200 differ and
		// neither is 0.
		if (MatchSettingsManager.OnlinePlaying) {
			if (Network.isServer) {
				for (int i = 0; i < PlayerSets.Count; i++) {
					GameObject boxObj = PlayerSets [i];
					if (boxObj.transform.localPosition.x != 0) {
						for (int j = 0; j < PlayerSets.Count; j++) {
							GameObject otherBox = PlayerSets [j];
							if (boxObj.transform.localPosition.x != otherBox.transform.localPosition.x && otherBox != boxObj) {
								if (otherBox.transform.localPosition.x != 0) {
									canStartGame = true;
								}
							}
						}
					}
				}

				if (canStartGame) {
						PressStartGameObject.SetActive(true);
				} else {
						PressStartGameObject.SetActive(false);
				}

			}
		} else {

			// Locally every box must have TeamChoosed; if any has not, the prompt is hidden.
			for (int i = 0; i < PlayerSets.Count; i++) {
				GameObject boxObj = PlayerSets [i];
				BoxChoose _currentBoxChoose = boxObj.GetComponent<BoxChoose> ();
				if (!_currentBoxChoose.TeamChoosed) {
					checkForPressStart = false;
					PressStartGameObject.SetActive (false);
					break;
				}
			}
			if (checkForPressStart == true) {

				// Then at least one pair of boxes must sit at different x, so everyone on the same
				// side never turns the prompt on.
				for (int i = 0; i < PlayerSets.Count; i++) {
					GameObject boxObj = PlayerSets [i];
					for (int j = i + 1; j < PlayerSets.Count; j++) {
						GameObject secondObj = PlayerSets [j];
						if (boxObj.transform.localPosition.x != secondObj.transform.localPosition.x) {
							canStartGame = true;
						}
					}
				}

				if (canStartGame)
					PressStartGameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// animType 1 marks the end of the out animation. Any other value marks the end of the in
	/// animation: input is allowed again, and boxes are built or, if they already exist, shown.
	/// </summary>
	public void ChooseTeamAnimationActionCallback(int animType)
	{
		if(animType == 1){
			if (goNextMenuScreen) {
				ChooseGameModeCanvas.GetComponent<ChooseGameMode> ().StartGame ();
				SowPlayerBoxes (false);

			} else {
				GetComponent<Canvas> ().enabled = false;
				ChooseGameModeCanvas.GetComponent<Canvas> ().enabled = true;
				ChooseGameModeCanvas.gameObject.GetComponent<ChooseGameMode> ().AnimationIn ();
				ResetView ();
			}
		}else{
			CanMoveNext = true;
			if(PlayerSets.Count == 0)
				InstantiateBoxes();
			else{
				SowPlayerBoxes(true);
			}
		}
	}
	/// <summary>
	/// Shows or hides every box without destroying it, so the boxes keep their positions between
	/// animations.
	/// </summary>
	void SowPlayerBoxes(bool showFlag){
		if (PlayerSets.Count > 0) {
			foreach (GameObject obj in PlayerSets) {
				obj.SetActive (showFlag);
			}
		}
	}

	public void AnimIn()
	{	
		CanMoveNext = false;
		GetComponentInChildren<Animator>().SetTrigger("menu_in");
		PlayWhooshInSound ();
	}

	void AnimOut()
	{
		CanMoveNext = false;
		GetComponentInChildren<Animator>().SetTrigger("menu_out");
		if (!goNextMenuScreen) {
			PlayWhooshOutSound ();
		}
		SowPlayerBoxes (false);
	}

	public void PlayChooseSound()
    {
		if (MenuChooseClickSound) {
			CorrectSoundVolume (GlobalGameSoundManager.GetSoundVolume ());
			audioSources [0].clip = MenuChooseClickSound;
			audioSources [0].Play();
		}
    }

	/// <summary>
	/// Emptying PlayerSets makes the next in-animation callback rebuild the boxes through
	/// InstantiateBoxes. Unity's Destroy removes the children at the end of the frame.
	/// </summary>
	public void ResetView()
	{
		PlayerSets.Clear();
		foreach (Transform child in ChooseBoxesSet.transform) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Runs on every peer. The last child of this transform must carry OpenChooseCharacters.
	/// </summary>
	[RPC]
	void PrepareToGameStartRPC(NetworkViewID viewId)
	{
		ChoosePlayerCanvasObj.GetComponent<ChooseCharactersMenu>().PrepareForStartGame();
		transform.GetChild(transform.childCount - 1).gameObject.GetComponent<OpenChooseCharacters>().CloseLevel();
	}

}
