using UnityEngine;
using UnityEngine.SceneManagement;

//Online matches over Unity's networking: starts and registers the server, lists and joins the hosts,
//opens the online lobby and loads the level on every peer (RPCs of the NetworkView on this object), where each peer puts its own viking in
public class NetworkManager : MonoBehaviour
{
	//Seconds to wait for the master server's host list
	public float HostListWaitTime = 3f;

	[HideInInspector]
	public bool ServerIsInitialized;
	[HideInInspector]
	public int MaxPlayersCount;

	private static NetworkManager _instance;

	private string serverGameType;
	private string serverRoomName;
	private string serverComment;

	private bool hostListRequested;
	private float hostListRequestTime;

	private HostData joiningHost;
	private bool connectedToServer;

	public static NetworkManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<NetworkManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			if (this != _instance)
			{
				Destroy(gameObject);
			}
		}
	}

	void Update()
	{
		if (hostListRequested)
		{
			HostData[] hostList = MasterServer.PollHostList();
			if (hostList.Length > 0 || Time.time - hostListRequestTime >= HostListWaitTime)
			{
				hostListRequested = false;
				FindObjectOfType<JoinMatchCanvas>().UpdateHostListOnCanvas(hostList);
			}
		}
	}

	//Server: roomName is shown as the host's name, gameType is the master server's game type, comment is "mode+map+kills"
	public void StartServer(string roomName, string gameType, int playersCount, string password, int portNumber, string comment)
	{
		serverRoomName = roomName;
		serverGameType = gameType;
		serverComment = comment;
		MaxPlayersCount = playersCount;

		Network.incomingPassword = password;
		Network.InitializeServer(playersCount, portNumber, false);
	}

	void OnServerInitialized()
	{
		ServerIsInitialized = true;
		OnlineGlobalPlayersManager.instance.CurrentPlayerId = 0;
		MasterServer.RegisterHost(serverGameType, serverRoomName, serverComment);
	}

	//Players in the match, the server's own included
	public int GetMasterServerPlayerCount()
	{
		return Network.connections.Length + 1;
	}

	//Server: every peer goes on to the online lobby
	public void GoToChoosePlayers()
	{
		GetComponent<NetworkView>().RPC("GoToChoosePlayersRPC", RPCMode.All);
	}

	[RPC]
	void GoToChoosePlayersRPC()
	{
		ChooseCharactersMenu chooseCharactersMenu = FindObjectOfType<ChooseCharactersMenu>();
		if (!Network.isServer)
		{
			FindObjectOfType<JoinMatchCanvas>().GetComponent<Canvas>().enabled = false;
			chooseCharactersMenu.ConnectedFromJoin = true;
		}
		chooseCharactersMenu.GetComponent<Canvas>().enabled = true;
		chooseCharactersMenu.ZoomInAnim();
	}

	//Client: the list goes to JoinMatchCanvas.UpdateHostListOnCanvas once received
	public void RefreshHostList(string gameType)
	{
		MasterServer.RequestHostList(gameType);
		hostListRequested = true;
		hostListRequestTime = Time.time;
	}

	//Client: JoinMatchCanvas hears JoinedToServer or CouldNotJoinToServer
	public void JoinServer(HostData hostData, string password)
	{
		joiningHost = hostData;
		Network.Connect(hostData, password);
	}

	void OnConnectedToServer()
	{
		connectedToServer = true;
		//The players already in the match come before this one
		OnlineGlobalPlayersManager.instance.CurrentPlayerId = joiningHost.connectedPlayers;
		FindObjectOfType<JoinMatchCanvas>().JoinedToServer();
	}

	void OnFailedToConnect()
	{
		FindObjectOfType<JoinMatchCanvas>().CouldNotJoinToServer();
	}

	public void DisconnectPlayer()
	{
		connectedToServer = false;
		ServerIsInitialized = false;
		Network.Disconnect();
	}

	//A client lost its server: back to the main menu, which shows the message
	void OnDisconnectedFromServer()
	{
		if (!connectedToServer)
		{
			return;
		}
		connectedToServer = false;
		OnlineGlobalPlayersManager.instance.DisconnectedFromServerFlag = true;

		GameManager gameManager = FindObjectOfType<GameManager>();
		if (gameManager)
		{
			gameManager.LoadMainMenu();
		}
		else
		{
			SceneManager.LoadScene("MainMenu");
		}
	}

	//Server: every peer loads the level (its build index)
	public void LoadLevel(int levelNumber)
	{
		GetComponent<NetworkView>().RPC("LoadLevelRPC", RPCMode.All, levelNumber);
	}

	[RPC]
	void LoadLevelRPC(int levelNumber)
	{
		//Levels start at build index 2 (GameScene_1)
		MatchSettingsManager.CurrentWorldNumber = levelNumber - 2;
		SharedMenuManager.Instance.IsInGame = true;
		SceneManager.LoadSceneAsync(levelNumber);
	}

	//Server: a later level of the match, as its own LevelClosed loads it (clients never run LevelClosed)
	public void LoadNextLevelOnClients()
	{
		GetComponent<NetworkView>().RPC("LoadNextLevelOnClientsRPC", RPCMode.All);
	}

	[RPC]
	void LoadNextLevelOnClientsRPC()
	{
		if (!Network.isServer)
		{
			FindObjectOfType<GameManager>().LoadLevelAfterLevelCloses();
		}
	}

	//Each level, once the game manager has set it up (LevelManager): this peer puts its own viking in, set up as
	//GameManager.InitCharacters sets one offline
	public void PutOwnVikingInMatch()
	{
		GameManager gameManager = FindObjectOfType<GameManager>();
		OnlineGlobalPlayersManager onlinePlayer = OnlineGlobalPlayersManager.instance;

		GameObject viking = Network.Instantiate(gameManager.CharacterPrefabs[onlinePlayer.CurrentCharacterPlayerId], gameManager.GetValidSpawnPoints(), Quaternion.identity, 0) as GameObject;
		VikingsController vikingController = viking.GetComponent<VikingsController>();
		vikingController.PlayerIndex = onlinePlayer.CurrentCharacterPlayerId;
		vikingController.TeamIndex = onlinePlayer.CurrentTeamIndex;
		vikingController.enabled = false;
		vikingController.IsInGame = true;
		GlobalPlayersManager.Instance.InGamePlayersCount++;
		vikingController.EnablePlayerMarkWithIndex(gameManager.CurrentGameModeType != GameManager.GameModeType.TeamDeathMatch ? 0 : vikingController.TeamIndex);

		VikingIsIn(viking, onlinePlayer.CurrentCharacterPlayerId);
	}

	//A peer's viking (character index: its HUD panel) is in: every peer shows its panel (but in team deathmatch), and the
	//server counts the joined vikings (all in: the fight countdown starts)
	public void VikingIsIn(GameObject viking, int characterIndex)
	{
		GameManager gameManager = FindObjectOfType<GameManager>();
		NetworkViewID vikingViewID = viking.GetComponent<NetworkView>().viewID;

		if (gameManager.CurrentGameModeType != GameManager.GameModeType.TeamDeathMatch)
		{
			GameObject.Find("HudCanvas").GetComponent<NetworkView>().RPC("InstantiateCharacterPanelRPC", RPCMode.All, vikingViewID, characterIndex);
		}
		gameManager.GetComponent<NetworkView>().RPC("UpdateOnlineCharactersCount", RPCMode.All, 1, vikingViewID, vikingViewID);
	}
}
