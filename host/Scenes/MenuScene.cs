// The MainMenu scene: its objects are made first and linked after, so that each menu's script can point at the others.
using UnityEngine;

namespace Host
{
	public class MenuScene
	{
		// made by MainMenuMenus.cs
		public GameObject MainMenu, Crown, Settings, About, ChooseDifficulty, ChoosePlanet, ChooseLevel, Warnings, Music, RewiredInputManager;
		// made by MainMenuLobby.cs
		public GameObject ChooseCharacters, ChooseGameMode, BattleVariants, ChooseTeam, OnlineGameMode, CreateMatch, JoinMatch;
	}

	public static partial class Scenes
	{
		static void MainMenu()
		{
			MenuScene s = new MenuScene();
			MakeMenus(s);
			MakeLobby(s);
			LinkMenus(s);
			LinkLobby(s);
		}
	}
}
