using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class OnlineTests
	{
		static Canvas Canvas(string name) { return Play.Find(name).GetComponent<Canvas>(); }
		/// <summary>
		/// A copy at the origin. The serializer tests sync two copies: one writes and the other
		/// reads.
		/// </summary>
		static GameObject Copy(GameObject template) { return Object.Instantiate(template, Vector3.zero, Quaternion.identity); }
		static string Status() { return Play.Find("StatusText").GetComponent<Text>().text; }

		/// <summary>The host-list cell's texts (name, match type, players, map), as the join menu shows them.</summary>
		static string[] HostCell()
		{
			Transform cell = Play.Find("JoinMatchCanvas").GetComponent<JoinMatchCanvas>().ScrollViewParent.transform.GetChild(0);
			// Children 1, 2, 3 and 5 are the cell's texts. Child 6 is the password mark.
			return new[] { 1, 2, 3, 5 }.Select(i => cell.GetChild(i).GetComponent<Text>().text).ToArray();
		}

		/// <summary>No game script opens the online menu from the main menu (MainMenuManager never uses its
		/// OnlineGameModeMenuCanvas), so the test does what that missing caller would: main menu off, online menu in.</summary>
		static void OpenOnlineMenu()
		{
			Play.Start("MainMenu");
			Play.Seconds(1.5f);
			Canvas("MainMenuCanvas").enabled = false;
			Canvas("OnlineGameModeCanvas").enabled = true;
			Play.Find("OnlineGameModeCanvas").GetComponent<OnlineGameModeMenu>().MenuIn(true);
			Play.Seconds(0.5f);
		}

		/// <summary>Online menu -> create match: the server's name and password typed in, the players count moved that many
		/// steps, then down to Create and Start.</summary>
		static void CreateMatch(string name, string password = "", int morePlayers = 0)
		{
			OpenOnlineMenu();
			Play.Press(0, "Fire");
			Play.Seconds(1f);
			// The field texts are set directly; no typing is played.
			Play.Find("ServerName").GetComponent<InputField>().text = name;
			// Each left on the players item adds one to the default 2, so morePlayers 1 makes a
			// 3-player match.
			Play.Press(0, "Move Vertical", -1);
			for (int i = 0; i < morePlayers; i++) Play.Press(0, "Move Horizontal", -1);
			Play.Find("Password").GetComponent<InputField>().text = password;
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Start");
			Play.Seconds(0.5f);
		}

		/// <summary>The join menu of the one process (the other peer's, as the stand-in has only this process): in, then the
		/// host list refreshed.</summary>
		static void OpenJoinMenu()
		{
			Canvas("JoinMatchCanvas").enabled = true;
			Play.Find("JoinMatchCanvas").GetComponent<JoinMatchCanvas>().MenuIn(true);
			Play.Seconds(1f);
			// WeaponDrop refreshes the host list.
			Play.Press(0, "WeaponDrop");
			Play.Seconds(1f);
		}

		/// <summary>The other peer's part, as the host's input line `frame;peer;...` plays it (several lines: in one frame).</summary>
		static void Peer(params string[] lines) { Host.Program.Run(Host.InputScript.Read(lines.Select(line => "1;peer;" + line)), 1); }

		/// <summary>A created match joined, both vikings chosen and the level loaded with this peer's viking (returned)
		/// and the other peer's.</summary>
		static VikingsController JoinedMatchWithTheOtherPeersViking(string name)
		{
			CreateMatch(name);
			OpenJoinMenu();
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			ChooseVikings();
			Play.Press(0, "Start");
			Play.Seconds(4f);
			// Found before the other peer's viking arrives, so it can only be this peer's.
			VikingsController mine = Object.FindObjectOfType<VikingsController>();
			Peer("viking;1");
			Play.Seconds(4f);
			return mine;
		}

		/// <summary>In the online lobby: this player joins and picks the first viking; the other peer's choice arrives as its RPCs.</summary>
		static void ChooseVikings()
		{
			Play.Press(0, "Start");
			Play.Seconds(1f);
			Play.Press(0, "Start");
			Peer("ChoosePlayerMenu;CharacterChooseRPC;0;0;Other;ChoosePlayerMenu");
			Play.Seconds(1f);
			Peer("ChoosePlayerMenu;CharacterChooseRPC;0;0;Other;ChoosePlayerMenu");
			Peer("ChoosePlayerMenu;AssignPlayerIdsRPC;2;peer");
			Play.Seconds(0.5f);
		}

		static void TypePassword(string password)
		{
			Play.Find("PasswordInput").GetComponent<InputField>().text = password;
			Play.Press(0, "Start");
			Play.Seconds(0.5f);
		}

		[Fact]
		public void CreatedMatchIsJoinedAndPlayedOnline()
		{
			CreateMatch("Valhalla");
			// The host counts itself: 1 of the default 2.
			Assert.Equal("Waiting... (1 / 2 )", Status());

			OpenJoinMenu();
			// With nothing chosen the match is Deathmatch for 2 players on NUSA.
			Assert.Equal(new[] { "Server Name:  Valhalla", "Match Type:  Deathmatch", "Players:  1 / 2", "Map:  NUSA" }, HostCell());
			//a HeadHunter match (the mode menu's choice): the vikings' HUD panels count the kills
			MatchSettingsManager.Matchtype = (int)GameManager.GameModeType.HeadHunter;
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			Assert.True(Canvas("ChoosePlayerMenu").enabled);

			ChooseCharactersMenu lobby = Play.Find("ChoosePlayerMenu").GetComponent<ChooseCharactersMenu>();
			ChooseVikings();
			Assert.True(lobby.StartWhenReady.activeSelf);

			// the level loads and this peer's viking (Gunar, its choice) is put in; the fight waits for every player's viking
			Play.Press(0, "Start");
			Play.Seconds(4f);
			Assert.Equal(new[] { "MainMenu", "GameScene_1" }, Play.Loaded);
			GameManager game = Object.FindObjectOfType<GameManager>();
			VikingsController mine = Object.FindObjectOfType<VikingsController>();
			// In game as player 0, but the fight hasn't started without the other viking.
			Assert.Equal(new object[] { "Gunar", 0, true, false }, new object[] { mine.VikingName, mine.PlayerIndex, mine.IsInGame, game.GameIsStarted });
			// Fire or Jump before the fight: online no tutorial waits for this player's button
			Play.Press(0, "Fire");
			Play.Press(0, "Jump");
			Assert.Empty(Play.Errors);
			// These presses must neither throw nor start the fight.
			Assert.False(game.GameIsStarted);

			// the other peer's viking arrives with its count RPC: the countdown runs and the fight starts
			Peer("viking;1");
			// Taken right after the peer's line, before the level can change.
			GameObject other = Object.FindObjectsOfType<VikingsController>().First(v => v != mine).gameObject;
			Play.Seconds(4f);
			Assert.True(game.GameIsStarted);
			Assert.True(mine.enabled && mine.PlayerReady);

			// Gunar's shot kills the other viking: the round is his (a win, the crown), and the level closes for the next one
			Peer(other.name + ";BulletDamageRPC;" + mine.name + ";1000;0");
			Play.Seconds(0.5f);
			Assert.True(game.LevelIsEnded);
			Assert.Equal(1, mine.WinCount);
			Assert.True(mine.CharCrownObject.activeSelf);

			// the level closes and the next one opens: the last round's vikings and bonus items go, this peer's viking comes
			// in new, the other peer's with its line, and the fight starts again
			Play.Seconds(4.5f);
			// Unity's == gives true for destroyed objects, so this checks both vikings were
			// destroyed.
			Assert.True(mine == null && other == null);
			Assert.All(Object.FindObjectsOfType<Item>(), item => Assert.True(item.bonusSpawnParent || item.transform.parent)); // the new level's spawns' or placed in it
			VikingsController mineAgain = Object.FindObjectOfType<VikingsController>();
			Peer("viking;1");
			VikingsController otherAgain = Object.FindObjectsOfType<VikingsController>().First(v => v != mineAgain);
			Play.Seconds(4f);
			Assert.True(game.GameIsStarted && mineAgain.enabled);

			// the other peer's viking kills this one: its HUD panel counts the kill and its round win
			Peer(mineAgain.name + ";BulletDamageRPC;" + otherAgain.name + ";1000;0");
			Play.Seconds(0.5f);
			Assert.Equal("1", otherAgain.KillCountTextObject.GetComponent<Text>().text);
			Assert.Equal(1, otherAgain.WinCount);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void ItemPickedUpFromASpawnOnlineIsMadeAgain()
		{
			VikingsController mine = JoinedMatchWithTheOtherPeersViking("Vanaheim");

			// this peer's viking picks the pistol up from its spawn: the spawn (told by the item's state sent) makes the next one
			BonusSpawn spawn = Play.Find("WeaponSpawnLow").GetComponent<BonusSpawn>();
			mine.transform.position = spawn.transform.position + new Vector3(0, 0.5f, 0);
			Play.Seconds(0.5f);
			Play.Press(0, "WeaponDrop");
			// Right after the pickup, no item belongs to the spawn.
			Assert.DoesNotContain(Object.FindObjectsOfType<Item>(), item => item.bonusSpawnParent == spawn);
			// Waits the spawn's own interval, so the test follows any change to NextSpawnTime.
			Play.Seconds(spawn.NextSpawnTime);
			Assert.Contains(Object.FindObjectsOfType<Item>(), item => item.bonusSpawnParent == spawn);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void RefreshButtonListsTheHosts()
		{
			CreateMatch("Alfheim");
			Canvas("JoinMatchCanvas").enabled = true;
			JoinMatchCanvas join = Play.Find("JoinMatchCanvas").GetComponent<JoinMatchCanvas>();
			join.MenuIn(true);
			Play.Seconds(1f);
			// the refresh button's click
			join.RefreshHostList();
			Play.Seconds(1f);
			Assert.Equal("Server Name:  Alfheim", HostCell()[0]);
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			Assert.True(Canvas("ChoosePlayerMenu").enabled);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void BackInTheOnlineLobbyLeavesTheMatchForTheCreateMenuOnly()
		{
			// back before this player joined a box, then back on its box joined but not ready
			foreach (int starts in new[] { 0, 1 })
			{
				// Each pass creates its own match, because Back tears the server down.
				CreateMatch("Niflheim");
				OpenJoinMenu();
				Play.Press(0, "Start");
				Play.Seconds(1.5f);
				ChooseCharactersMenu lobby = Play.Find("ChoosePlayerMenu").GetComponent<ChooseCharactersMenu>();
				for (int i = 0; i < starts; i++) Play.Press(0, "Start");
				Play.Seconds(1f);
				// Only boxes with a player id other than -1 count as joined.
				Assert.Equal(starts, lobby.ChoosePlayerBoxes.Count(b => b.GetComponent<PlayerBoxSet>().PlayerId != -1));

				Play.Press(0, "Back");
				Play.Seconds(1f);
				Assert.False(Canvas("ChoosePlayerMenu").enabled);
				Assert.False(Canvas("MainMenuCanvas").enabled);
				Assert.True(Canvas("CreateMatchCanvas").enabled);
				Assert.False(NetworkManager.instance.ServerIsInitialized);
				// Back clears every box and the player list, so the next pass starts empty.
				Assert.All(lobby.ChoosePlayerBoxes, b => Assert.Equal(-1, b.GetComponent<PlayerBoxSet>().PlayerId));
				Assert.Empty(GlobalPlayersManager.Instance.PlayerIds);
				Assert.Empty(Play.Errors);
			}
		}

		[Fact]
		public void OtherPeersChoicesArrivingInOneFrameAreAllTaken()
		{
			CreateMatch("Muspelheim");
			OpenJoinMenu();
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			ChooseCharactersMenu lobby = Play.Find("ChoosePlayerMenu").GetComponent<ChooseCharactersMenu>();
			Play.Press(0, "Start");
			Play.Seconds(1f);
			// the other peer's box and its viking taken, as its buffered calls come on joining
			Peer("ChoosePlayerMenu;CharacterChooseRPC;0;0;Other;ChoosePlayerMenu", "ChoosePlayerMenu;CharacterChooseRPC;0;0;Other;ChoosePlayerMenu");
			Play.Seconds(1.5f);
			// Single throws unless exactly one box holds player 0, so two calls in one frame must
			// not take two boxes.
			PlayerBoxSet other = lobby.ChoosePlayerBoxes.Select(b => b.GetComponent<PlayerBoxSet>()).Single(b => b.PlayerId == 0);
			Assert.True(other.Choosed);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void BattleOptionsOpenedFromTheCreateMenuGoBackToIt()
		{
			OpenOnlineMenu();
			Play.Press(0, "Fire");
			Play.Seconds(1f);
			// as the create menu's battle options item opens them (CreateMatchCanvas.CreateMatchMenuAnimOutDone, its case 1)
			Canvas("CreateMatchCanvas").enabled = false;
			Canvas("BattleVariantsCanvas").enabled = true;
			Play.Find("BattleVariantsCanvas").GetComponent<Animator>().SetTrigger("menu_in");
			Play.Seconds(1f);
			Play.Press(0, "Back");
			Play.Seconds(1.5f);
			Assert.False(Canvas("BattleVariantsCanvas").enabled);
			Assert.True(Canvas("CreateMatchCanvas").enabled);
			// Back returns to the create menu, not on to the planets.
			Assert.False(Canvas("ChoosePlanetCanvas").enabled);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void OtherPeersGhostMovesToThePlaceItsStateSends()
		{
			VikingsController mine = JoinedMatchWithTheOtherPeersViking("Helheim");

			// the other peer's ghost here, and its own (there) that sends its place
			GameObject ghost = (GameObject)Network.InstantiateForPeer(mine.GhostPrefabObject, new Vector3(-10f, -4f, 0f), Quaternion.identity);
			GameObject sent = Copy(mine.GhostPrefabObject);
			sent.transform.position = new Vector3(-10f, -4f, 0f);
			NetworkView.Synchronize(sent.GetComponent<NetworkView>(), ghost.GetComponent<NetworkView>());
			Play.Seconds(0.2f);
			sent.transform.position = new Vector3(-8f, -3f, 0f);
			NetworkView.Synchronize(sent.GetComponent<NetworkView>(), ghost.GetComponent<NetworkView>());
			Play.Seconds(0.1f);
			// 0.1 s after the second sync the ghost is between the two places, at neither end, so
			// it moves there over time and isn't set outright.
			Assert.InRange(ghost.transform.position.x, -9.9f, -8.1f);
			Play.Seconds(0.3f);
			// 0.4 s after the sync it has reached the sent place to 2 decimals.
			Assert.Equal(-8f, ghost.transform.position.x, 2);
			Assert.Equal(-3f, ghost.transform.position.y, 2);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void MatchWaitsForThePlayersCountChosen()
		{
			// One more player, so the list shows 1 / 3.
			CreateMatch("Asgard", "", 1);
			OpenJoinMenu();
			Assert.Equal("Players:  1 / 3", HostCell()[2]);
			Play.Press(0, "Start");
			Play.Seconds(1f);
			// Joining makes it 2 / 3, and the lobby stays shut until the third player comes.
			Assert.Equal("Waiting... (2 / 3 )", Status());
			Assert.False(Canvas("ChoosePlayerMenu").enabled);
		}

		[Fact]
		public void WrongPasswordOrGoneServerShowsTheMessageAndTheMenuStaysUsable()
		{
			CreateMatch("Midgard", "odin");
			OpenJoinMenu();
			// Child 6 of the host cell is the password mark.
			GameObject protectedMark = Play.Find("JoinMatchCanvas").GetComponent<JoinMatchCanvas>().ScrollViewParent.transform.GetChild(0).GetChild(6).gameObject;
			Assert.True(protectedMark.activeSelf);
			Play.Press(0, "Start");
			Assert.NotNull(Play.Find("PasswordPanel"));

			TypePassword("thor");
			Assert.NotNull(Play.Find("WrongPassword"));
			// A wrong password joins nothing, so the count stays at 1 of 2.
			Assert.Equal("Waiting... (1 / 2 )", Status());
			TypePassword("odin");
			Assert.True(Canvas("ChoosePlayerMenu").enabled);

			// a server gone since the list came: the join fails with the message; Back and refresh still work
			CreateMatch("Midgard", "odin");
			OpenJoinMenu();
			// The server is shut after the list was read, so the cell points at a server that is
			// gone.
			Play.Find("CreateMatchCanvas").GetComponent<CreateMatchCanvas>().DisconnectServer();
			Play.Press(0, "Start");
			TypePassword("odin");
			Assert.NotNull(Play.Find("WrongPassword"));
			Play.Press(0, "Back");
			Assert.Null(Play.Find("PasswordPanel"));
			Play.Press(0, "WeaponDrop");
			// Gives the refresh 3.5 s to come back with no match.
			Play.Seconds(3.5f);
			Assert.NotNull(Play.Find("NoMatchFound"));
		}

		[Fact]
		public void LostConnectionBringsBackTheMainMenuWithTheServerMessage()
		{
			CreateMatch("Jotunheim");
			OpenJoinMenu();
			Play.Press(0, "Start");
			Play.Seconds(1f);
			Network.Disconnect();
			Play.Seconds(0.5f);
			// The lost connection loads the main menu a second time.
			Assert.Equal(new[] { "MainMenu", "MainMenu" }, Play.Loaded);
			ServerMsgBox box = Play.Find("WarningsCanvas").transform.GetChild(0).GetComponent<ServerMsgBox>();
			// The message is shown by a pending Invoke, which is checked here before it runs.
			Assert.True(box.IsInvoking("ShowMsg"));
			// The disconnect flag must be cleared once the main menu has taken it.
			Assert.False(OnlineGlobalPlayersManager.instance.DisconnectedFromServerFlag);
		}

		[Fact]
		public void EachSerializerWritesStateThatAnotherObjectReads()
		{
			Play.Start("MainMenu");
			MatchSettingsManager.OnlinePlaying = true;
			GameObject box = Play.Find("ChooseTeamCanvas").GetComponent<ChooseTeam>().PlayerBoxes[0];
			GameObject boxFrom = Copy(box), boxTo = Copy(box);
			boxFrom.transform.localPosition = new Vector3(-300, 50, 0);
			NetworkView.Synchronize(boxFrom.GetComponent<NetworkView>(), boxTo.GetComponent<NetworkView>());
			// A team box's local position is what its serializer carries.
			Assert.Equal(new Vector3(-300, 50, 0), boxTo.transform.localPosition);

			// The saved keys give Gunar player 0 and Einar player 1, so the level has two vikings
			// to sync.
			Play.Start("GameScene_1", 1, new System.Collections.Generic.Dictionary<string, object> { { "Gunar", 0 }, { "Einar", 1 } });
			Play.Seconds(1f);
			MatchSettingsManager.OnlinePlaying = true;
			GameManager game = Object.FindObjectOfType<GameManager>();

			// viking: life, wins, kills and place
			VikingsController[] vikings = Object.FindObjectsOfType<VikingsController>();
			VikingsController from = vikings[0], to = vikings[1];
			from.Life = 40f; from.WinCount = 2; from.KillCount = 3; from.transform.position = new Vector3(5, 1, 0);
			NetworkView.Synchronize(from.GetComponent<NetworkView>(), to.GetComponent<NetworkView>());
			// The reader must also end with the writer's player index.
			Assert.Equal(new object[] { 40f, 2, 3, from.PlayerIndex }, new object[] { to.Life, to.WinCount, to.KillCount, to.PlayerIndex });

			// flag: place and scale
			GameObject flagFrom = Copy(game.FlagPrefab), flagTo = Copy(game.FlagPrefab);
			flagFrom.transform.position = new Vector3(-3, 4, 0);
			flagFrom.transform.localScale = new Vector3(-1, 1, 1);
			NetworkView.Synchronize(flagFrom.GetComponent<NetworkView>(), flagTo.GetComponent<NetworkView>());
			Assert.Equal(new[] { new Vector3(-3, 4, 0), new Vector3(-1, 1, 1) }, new[] { flagTo.transform.position, flagTo.transform.localScale });

			// bonus item: place and the view id of the bonus spawn it came from
			GameObject itemFrom = Copy(Object.FindObjectOfType<Item>().gameObject), itemTo = Copy(itemFrom);
			itemFrom.transform.position = new Vector3(7, -2, 0);
			NetworkView.Synchronize(itemFrom.GetComponent<NetworkView>(), itemTo.GetComponent<NetworkView>());
			// The item's bonus spawn travels as that spawn's view id, which the reader keeps in
			// viewId.
			Assert.Equal(itemFrom.GetComponent<Item>().bonusSpawnParent.GetComponent<NetworkView>().viewID, itemTo.GetComponent<BonusItemNetworkSerializer>().viewId);
			Assert.Equal(new Vector3(7, -2, 0), itemTo.transform.position);

			// ghost: scale
			GameObject ghost = from.GhostPrefabObject;
			GameObject ghostFrom = Copy(ghost), ghostTo = Copy(ghost);
			ghostFrom.transform.localScale = new Vector3(-1, 1, 1);
			NetworkView.Synchronize(ghostFrom.GetComponent<NetworkView>(), ghostTo.GetComponent<NetworkView>());
			Assert.Equal(new Vector3(-1, 1, 1), ghostTo.transform.localScale);
			Assert.Empty(Play.Errors);
		}
	}
}
