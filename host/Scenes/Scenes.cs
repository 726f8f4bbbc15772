// The scene registry: every scene the scripts load, by name and build index, as the game's build settings list them.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void RegisterAll()
		{
			Engine.RegisterScene("Intro", 0, Intro);
			Engine.RegisterScene("MainMenu", 1, MainMenu);
			for (int world = 1; world <= 6; world++)
			{
				int w = world;
				Engine.RegisterScene("GameScene_" + w, w + 1, () => GameScene(w));
			}
			Engine.RegisterScene("GapScene", 8, GapScene);
			Engine.RegisterScene("ChooseLevel", 9, ChooseLevel);
		}
	}
}
