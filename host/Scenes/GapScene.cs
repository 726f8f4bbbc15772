// The GapScene (between two campaign worlds) and the ChooseLevel scene (named by ChooseGameMode's unused level loader).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void GapScene()
		{
			Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
			Obj("GapScene", null, typeof(global::GapScene));
		}

		static void ChooseLevel()
		{
			Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		}
	}
}
