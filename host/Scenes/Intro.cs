// The Intro scene (build index 0): the studio logo, then the loading enemy; Intro loads the main menu (build index 1).
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void Intro()
		{
			GameObject canvas = Canvas("IntroCanvas", true);

			GameObject logo = Ui("TelrolinLogo", canvas.transform, typeof(Image));

			// shown once the logo is switched off
			GameObject loading = Ui("LoadingEnemy", canvas.transform, typeof(Image));
			loading.SetActive(false);

			GameObject intro = Obj("Intro", null, typeof(global::Intro));
			global::Intro script = intro.GetComponent<global::Intro>();
			script.TelrolinLogoObject = logo;
			script.LoadingEnemyObject = loading;
		}
	}
}
