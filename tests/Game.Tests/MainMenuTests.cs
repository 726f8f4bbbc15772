/*
 * Checks main-menu navigation for player 0: the selection walks the items in order and wraps at
 * both ends, small stick values are ignored, and input is ignored while a chosen menu opens.
 * Selected finds the chosen item as the only one whose Text isn't white. Quit stores the kill
 * counter and asks the engine to quit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MainMenuTests
	{
		static MainMenuManager Menu() { return Object.FindObjectOfType<MainMenuManager>(); }

		/// <summary>The item shown in the selection colour (the others are white).</summary>
		static string Selected()
		{
			// Single throws if no item, or more than one, is coloured, so an ambiguous highlight
			// fails the test.
			return Menu().MenuItems.Single(i => i.GetComponent<Text>().color != new Color(1, 1, 1)).name;
		}

		static void Move(float vertical) { Play.Press(0, "Move Vertical", vertical); }

		static void OpenMainMenu()
		{
			Play.Start("MainMenu");
			Play.Seconds(1.5f);
		}

		[Fact]
		public void J2_MoveVerticalWalksTheItemsAndStartOpensTheChosenMenuAfterTheCrownLeaves()
		{
			OpenMainMenu();
			string[] seen = { Selected(), null, null, null, null, null };
			for (int i = 1; i <= 4; i++) { Move(-1); seen[i] = Selected(); }
			Move(1);
			seen[5] = Selected();
			// Four downs and one up trace the order Local, Single, Settings, About, Quit.
			Assert.Equal(new[] { "Local", "Single", "Settings", "About", "Quit", "About" }, seen);

			Move(1); Move(1); Move(1);
			Assert.Equal("Local", Selected());
			Play.Press(0, "Start");
			// The lobby canvas stays hidden at the moment of the press and is shown one second
			// later.
			Assert.False(Play.Find("ChoosePlayerMenu").GetComponent<Canvas>().enabled);
			Play.Seconds(1f);
			Assert.True(Play.Find("ChoosePlayerMenu").GetComponent<Canvas>().enabled);
			Assert.False(Menu().GetComponent<Canvas>().enabled);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J2_QuitSavesTheAchievementCountersAndQuits()
		{
			OpenMainMenu();
			AchievementsList.GlobalKillCounter = 7;
			Move(1);
			Assert.Equal("Quit", Selected());
			Play.Press(0, "Start");

			Assert.True(Engine.QuitRequested);
			// The -1 default tells a missing key apart from a saved 0.
			Assert.Equal(7, PlayerPrefs.GetInt(AchievementsList.DIE_10000_TIMES, -1));
		}

		[Fact]
		public void SelectionWrapsAtBothEnds()
		{
			OpenMainMenu();
			Move(1);
			Assert.Equal("Quit", Selected());
			Move(-1);
			Assert.Equal("Local", Selected());
		}

		[Fact]
		public void AStickInsideTheDeadZoneDoesNotMoveTheSelection()
		{
			OpenMainMenu();
			Move(-0.5f);
			Assert.Equal("Local", Selected());
			// A stick value of -0.5 is inside the dead zone and moves nothing, while -0.8 moves
			// the selection one item down.
			Move(-0.8f);
			Assert.Equal("Single", Selected());
		}

		[Fact]
		public void TheSelectionStaysWhileAMenuIsInAction()
		{
			OpenMainMenu();
			Play.Press(0, "Start");
			Move(-1);
			Assert.Equal("Local", Selected());
		}
	}
}
