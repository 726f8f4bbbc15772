/*
 * Drives the local-multiplayer lobby from the main menu through the Play harness and checks what
 * each screen keeps and saves: the vikings players pick, the game mode with its count or time, the
 * battle options and the teams. The helpers build on each other in a fixed order: OpenLobby, then
 * ReadyLobby, then OpenGameMode, then either FromGameModeToVariants or the team path. Each step
 * presses inputs and then waits a fixed time so the canvas transitions finish before the next
 * press. The queries read state back from scene objects, static settings managers and PlayerPrefs,
 * so a test can compare what a screen shows with what was stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LobbyTests
	{
		static ChooseCharactersMenu Lobby() { return Play.Find("ChoosePlayerMenu").GetComponent<ChooseCharactersMenu>(); }
		static BattleVariantsCanvas Variants() { return Play.Find("BattleVariantsCanvas").GetComponent<BattleVariantsCanvas>(); }
		static bool Shown(string canvas) { return Play.Find(canvas).GetComponent<Canvas>().enabled; }

		/// <summary>The viking shown in a player box's head (its active head, tagged with the viking's name).</summary>
		static string Viking(int box)
		{
			// Child 1 of the box is the head. Children before index 3 are skipped, the first
			// active child from there on gives the viking's tag, and null means no head child is
			// active.
			Transform head = Lobby().ChoosePlayerBoxes[box].transform.GetChild(1);
			for (int i = 3; i < head.childCount; i++)
			{
				if (head.GetChild(i).gameObject.activeSelf) return head.GetChild(i).tag;
			}
			return null;
		}

		/// <summary>
		/// Only the entries marked true are kept, and they are sorted so the assertions don't
		/// depend on dictionary order. For example, {head_2: true, head_1: true, head_3: false}
		/// gives ["head_1", "head_2"].
		/// </summary>
		static string[] Taken() { return Lobby().ActivePlayers.Where(kv => kv.Value).Select(kv => kv.Key).OrderBy(k => k).ToArray(); }

		static void Join(int player)
		{
			// One Start joins a controller to a box; a second Start from the same player, as in
			// ReadyLobby, confirms the viking the box is showing.
			Play.Press(player, "Start");
			Play.Seconds(0.2f);
		}

		static void OpenLobby(int joysticks)
		{
			// The second argument is the number of joysticks. Player 0's Start opens the first
			// main-menu item, which MainMenuTests shows is Local.
			Play.Start("MainMenu", joysticks);
			Play.Seconds(1.5f);
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
		}

		/// <summary>The lobby with the first players joined, each on the first viking left free.</summary>
		static void ReadyLobby(int players)
		{
			OpenLobby(players);
			// Players join and confirm one after another, so each takes the first viking still
			// free when its turn comes.
			for (int p = 0; p < players; p++)
			{
				Join(p);
				Play.Press(p, "Start");
			}
		}

		static void OpenGameMode(int players)
		{
			ReadyLobby(players);
			// With every joined player ready, player 0's Start leaves the lobby for the game-mode
			// canvas, as J5 asserts.
			Play.Press(0, "Start");
			Play.Seconds(1f);
		}

		static void OpenVariants()
		{
			OpenGameMode(2);
			FromGameModeToVariants();
		}

		static void FromGameModeToVariants()
		{
			// Jump confirms the mode, as ConfirmMode does. WeaponDrop during the planets' intro
			// then opens the battle options, as J7 relies on.
			Play.Press(0, "Jump");
			Play.Seconds(2.5f);
			Play.Press(0, "WeaponDrop");
			Play.Seconds(1f);
		}

		static void OpenTeams()
		{
			OpenGameMode(3);
			// One step down from the opening selection, then Jump, lands on the team canvas that
			// J8 and TheMatchDoesNotStartWhileATeamIsEmpty expect.
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Jump");
			Play.Seconds(1.5f);
		}

		/// <summary>Confirms the game mode and waits for the planet canvas (and its intro) to come in.</summary>
		static void ConfirmMode()
		{
			Play.Press(0, "Jump");
			Play.Seconds(2.5f);
		}

		/// <summary>
		/// The values are boxed, so Assert.Equal compares element by element and the types must
		/// match as well. For example, 300f equals TotalLevelTime only if it is a float.
		/// </summary>
		static object[] Match() { return new object[] { MatchSettingsManager.Matchtype, MatchSettingsManager.KillsCount, MatchSettingsManager.TotalLevelTime }; }

		static object[] Options()
		{
			BattleOptionsManager o = BattleOptionsManager.instance;
			// The order matches SavedOptions, so the two arrays can be compared position by
			// position.
			return new object[] { o.WeaponInGameType, o.BonusItemsAvailable, o.CharactersLife, o.GameSpeed, o.FirstWeaponPickUp };
		}

		static object[] SavedOptions()
		{
			// The bools are read by comparing the stored int with 1, so any other stored value
			// reads back as false.
			return new object[]
			{
				PlayerPrefs.GetInt(Globals.WeaponsInGameString), PlayerPrefs.GetInt(Globals.AreBonusesAvailableInGameString) == 1,
				PlayerPrefs.GetFloat(Globals.CharactersLifeInGameString), PlayerPrefs.GetFloat(Globals.GameSpeedString), PlayerPrefs.GetInt(Globals.ItemPickUpString) == 1
			};
		}

		static string OptionText(int item) { return Variants().MenuItems[item].transform.GetChild(1).GetComponent<Text>().text; }

		[Fact]
		public void J5_ControllersJoinPickDifferentVikingsCancelWithBackAndMoveOnWhenReady()
		{
			OpenLobby(3);
			Join(0);
			Play.Press(0, "Start");
			Join(1);
			Play.Press(1, "Move Horizontal", 1);
			Play.Press(1, "Start");
			// Player 1 steps once to the right from the first viking it is offered, so the two
			// boxes show different vikings.
			Assert.Equal(new[] { "Gunar", "Alessa" }, new[] { Viking(0), Viking(1) });
			Assert.True(Lobby().StartWhenReady.activeSelf);

			Join(2);
			// StartWhenReady is shown only while every joined player has picked, so a fresh join
			// with no pick hides it again.
			Assert.False(Lobby().StartWhenReady.activeSelf);
			Play.Press(2, "Start");
			Play.Press(1, "Back");
			// After player 1 cancels, only the picks of players 0 and 2 remain taken.
			Assert.Equal(new[] { "head_1", "head_2" }, Taken());
			Assert.False(Lobby().StartWhenReady.activeSelf);
			Play.Press(1, "Start");
			Assert.Equal(new[] { "Gunar", "Olaf", "Einar" }, new[] { Viking(0), Viking(1), Viking(2) });

			Play.Press(2, "Start");
			Play.Seconds(1f);
			Assert.False(Shown("ChoosePlayerMenu"));
			Assert.True(Shown("ChooseGameModeCanvas"));
			// Each picked viking's name is a PlayerPrefs key holding its player index. Alessa was
			// left unpicked, so she reads as the -1 default.
			Assert.Equal(new[] { 0, 1, 2, -1 }, new[] { "Gunar", "Olaf", "Einar", "Alessa" }.Select(k => PlayerPrefs.GetInt(k, -1)));
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J6_EachGameModeWithItsCountOrTimeIsSavedAndLeadsOnToPlanetsOrTeams()
		{
			OpenGameMode(3);
			// Right, down, right, down from the opening selection gives Matchtype 0 with 20 kills
			// and 300 seconds.
			Play.Press(0, "Move Horizontal", 1);
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Move Horizontal", 1);
			Play.Press(0, "Move Vertical", -1);
			ConfirmMode();
			Assert.Equal(new object[] { 0, 20, 300f }, Match());
			Assert.True(Shown("ChoosePlanetCanvas"));

			// back from the planets to the game mode each time, the selection still on the time item
			Play.Press(0, "Back");
			Play.Seconds(1.5f);
			// The selection is still on the time item after Back, so two lefts and two downs give
			// Matchtype 2 with 5 kills and 90 seconds.
			Play.Press(0, "Move Horizontal", -1);
			Play.Press(0, "Move Horizontal", -1);
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Move Vertical", -1);
			ConfirmMode();
			Assert.Equal(new object[] { 2, 5, 90f }, Match());

			Play.Press(0, "Back");
			Play.Seconds(1.5f);
			// A single down from here gives Matchtype 3, whose time is stored as -1f.
			Play.Press(0, "Move Vertical", -1);
			ConfirmMode();
			Assert.Equal(new object[] { 3, 10, -1f }, Match());
			Assert.True(Shown("ChoosePlanetCanvas"));

			Play.Press(0, "Back");
			Play.Seconds(1.5f);
			// Two steps up select Matchtype 1, which opens the team canvas instead of the planets.
			Play.Press(0, "Move Vertical", 1);
			Play.Press(0, "Move Vertical", 1);
			Play.Press(0, "Jump");
			Play.Seconds(1.5f);
			Assert.Equal(1, MatchSettingsManager.Matchtype);
			Assert.True(Shown("ChooseTeamCanvas"));
			Assert.False(Shown("ChoosePlanetCanvas"));
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J7_BattleOptionsChangedResetAndRandomisedAreAppliedAndSaved()
		{
			OpenVariants();
			Assert.True(Shown("BattleVariantsCanvas"));
			// Each pass changes one item once to the right and then moves down to the next of the
			// five items.
			for (int item = 0; item < 5; item++)
			{
				Play.Press(0, "Move Horizontal", 1);
				Play.Press(0, "Move Vertical", -1);
			}
			Play.Press(0, "Jump");
			// This waits up to 120 frames for the planet canvas instead of a fixed time.
			for (int i = 0; i < 120 && !Shown("ChoosePlanetCanvas"); i++) Play.Frames(1);
			Assert.Equal(new object[] { 0, false, 50f, 0.75f, true }, Options());
			Assert.Equal(Options(), SavedOptions());
			Assert.True(Shown("ChoosePlanetCanvas"));

			// WeaponDrop while the planets are still coming in opens the battle options again
			Play.Press(0, "WeaponDrop");
			Play.Seconds(1f);
			Assert.True(Shown("BattleVariantsCanvas"));
			// A second WeaponDrop on the options canvas resets every option to {-1, true, 100, 1,
			// false}.
			Play.Press(0, "WeaponDrop");
			Assert.Equal(new object[] { -1, true, 100f, 1f, false }, Options());
			Assert.Equal(Options(), SavedOptions());

			Play.Press(0, "Fire");
			// Fire randomises the options. Their texts are read before Jump confirms them.
			string[] shown = Enumerable.Range(0, 5).Select(OptionText).ToArray();
			Play.Press(0, "Jump");
			BattleVariantsCanvas v = Variants();
			// Each shown string is found in its Strings array, and the value at the same index in
			// the matching Values array is taken. The two arrays are parallel lists.
			object[] expected =
			{
				v.WeaponsInGameChooseValues[System.Array.IndexOf(v.WeaponsInGameChooseStrings, shown[0])],
				v.BonusesInGameChooseValues[System.Array.IndexOf(v.BonusesInGameChooseStrings, shown[1])],
				v.CharactersLifeChooseValues[System.Array.IndexOf(v.CharactersLifeChooseStrings, shown[2])],
				v.GameSpeedChooseValues[System.Array.IndexOf(v.GameSpeedChooseStrings, shown[3])],
				v.FirstWeaponPickChooseValues[System.Array.IndexOf(v.FirstWeaponPickChooseStrings, shown[4])]
			};
			// A randomised set equal to the defaults fails here, so a Fire that changes nothing
			// can't pass.
			Assert.NotEqual(new object[] { -1, true, 100f, 1f, false }, expected);
			Assert.Equal(expected, Options());
			Assert.Equal(expected, SavedOptions());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J8_PlayersMoveToAlphaOrBravoAndStartLeadsOnToThePlanets()
		{
			OpenTeams();
			Play.Press(0, "Move Horizontal", -1);
			Play.Press(1, "Move Horizontal", 1);
			Play.Press(2, "Move Horizontal", -1);
			// Left puts a player in team 1 and right in team 2, so the presses give {1, 2, 1}.
			Assert.Equal(new[] { 1, 2, 1 }, GlobalPlayersManager.Instance.PlayerIds.Select(p => p.TeamIndex));
			Play.Press(1, "Start");
			Play.Seconds(2.5f);
			Assert.False(Shown("ChooseTeamCanvas"));
			Assert.True(Shown("ChoosePlanetCanvas"));
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void ATakenVikingIsNotOfferedToTheOthersUntilItsPickIsCancelled()
		{
			OpenLobby(2);
			Join(0);
			Play.Press(0, "Start");
			Join(1);
			string[] offered = { Viking(1), null, null, null };
			for (int i = 1; i < 4; i++)
			{
				Play.Press(1, "Move Horizontal", 1);
				offered[i] = Viking(1);
			}
			// Gunar, taken by player 0, is skipped as player 1 cycles. After three steps the offer
			// wraps back to Einar.
			Assert.Equal(new[] { "Einar", "Alessa", "Olaf", "Einar" }, offered);

			// Player 0's cancel frees Gunar, and player 1's box moves onto it.
			Play.Press(0, "Back");
			Play.Seconds(0.2f);
			Assert.Equal("Gunar", Viking(1));
			Play.Press(1, "Start");
			Assert.Equal(new[] { "head_1" }, Taken());
			Assert.Equal(1, Lobby().ChoosePlayerBoxes[1].GetComponent<PlayerBoxSet>().PlayerId);
		}

		[Fact]
		public void OnlyOnePlayerWithoutAJoystickCanJoinOnTheKeyboard()
		{
			// There is only one joystick, so players 1 and 2 would both be on the keyboard.
			OpenLobby(1);
			Join(1);
			Join(2);
			Join(0);
			// Boxes fill in join order: box 0 takes player 1 and box 1 takes player 0. Player 2, a
			// second player without a joystick, gets no box, so -1 remains.
			Assert.Equal(new[] { 1, 0, -1, -1 }, Lobby().ChoosePlayerBoxes.Select(b => b.GetComponent<PlayerBoxSet>().PlayerId));
		}

		[Fact]
		public void AStartWithNoOtherPlayerJoinedLeavesTheLobbyWhereItWas()
		{
			Play.Start("MainMenu", 2);
			Play.Seconds(1.5f);
			Play.Press(0, "Start");
			Play.Seconds(0.6f);
			Assert.True(Shown("ChoosePlayerMenu"));
			Play.Press(0, "Start");
			Play.Seconds(0.5f);
			// Each box still has exactly one child after this Start, which the test takes as no
			// box having been filled.
			Assert.All(Lobby().ChoosePlayerBoxes, b => Assert.Equal(1, b.transform.childCount));

			Join(0);
			Play.Press(0, "Start");
			// With a single player ready, this Start leaves the lobby in place and Gunar's pick
			// (head_1) still taken.
			Play.Press(0, "Start");
			Play.Seconds(1f);
			Assert.True(Shown("ChoosePlayerMenu"));
			Assert.False(Shown("ChooseGameModeCanvas"));
			Assert.Equal(new[] { "head_1" }, Taken());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void EachOptionCyclesThroughItsListAndWraps()
		{
			OpenGameMode(2);
			ChooseGameMode mode = Play.Find("ChooseGameModeCanvas").GetComponent<ChooseGameMode>();
			Text wins = mode.MenuParentTransform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>();
			// This moves to the win-count item. Four downs then show w[1], w[2], w[3] and w[0],
			// wrapping after the fourth entry, and one up returns to w[3].
			Play.Press(0, "Move Horizontal", 1);
			string[] seen = new string[5];
			for (int i = 0; i < 4; i++)
			{
				Play.Press(0, "Move Vertical", -1);
				seen[i] = wins.text;
			}
			Play.Press(0, "Move Vertical", 1);
			seen[4] = wins.text;
			string[] w = mode.GameWinVariants;
			Assert.Equal(new[] { w[1], w[2], w[3], w[0], w[3] }, seen);

			FromGameModeToVariants();
			BattleVariantsCanvas v = Variants();
			string[][] lists = { v.WeaponsInGameChooseStrings, v.BonusesInGameChooseStrings, v.CharactersLifeChooseStrings, v.GameSpeedChooseStrings, v.FirstWeaponPickChooseStrings };
			for (int item = 0; item < lists.Length; item++)
			{
				string[] list = lists[item];
				string[] shown = new string[list.Length + 1];
				for (int i = 0; i < list.Length; i++)
				{
					Play.Press(0, "Move Horizontal", 1);
					shown[i] = OptionText(item);
				}
				Play.Press(0, "Move Horizontal", -1);
				shown[list.Length] = OptionText(item);
				// For a list of n entries, n rights show list[1..n-1] and then list[0], and one
				// left shows list[n-1]. For example, {a, b, c} shows b, c, a and then c.
				Assert.Equal(list.Skip(1).Concat(new[] { list[0], list[list.Length - 1] }), shown);
				Play.Press(0, "Move Vertical", -1);
			}
		}

		[Fact]
		public void TheMatchDoesNotStartWhileATeamIsEmpty()
		{
			OpenTeams();
			Play.Press(0, "Start");
			for (int p = 0; p < 3; p++)
			{
				Play.Press(p, "Move Horizontal", -1);
			}
			// Every player has moved to team 1 and team 2 is empty, so this Start must leave the
			// team canvas up.
			Play.Press(0, "Start");
			Play.Seconds(2.5f);
			Assert.True(Shown("ChooseTeamCanvas"));
			Assert.False(Shown("ChoosePlanetCanvas"));
			Assert.Equal(new[] { 1, 1, 1 }, GlobalPlayersManager.Instance.PlayerIds.Select(p => p.TeamIndex));
		}
	}
}
