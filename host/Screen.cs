// The host's closing print: the scene, each active GameObject as an indented tree line, then the PlayerPrefs and the
// achievements stored.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Screen
	{
		public static string Dump()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("screen: " + Engine.CurrentScene);
			// Only root objects that are active in the hierarchy start the walk, at depth 1; Line
			// then recurses into their children, so each shown object appears once, under its
			// parent.
			foreach (GameObject go in Engine.SceneObjects().Where(o => o.transform.parent == null && o.activeInHierarchy)) Line(sb, go, 1);
			sb.AppendLine("prefs:");
			foreach (KeyValuePair<string, object> kv in PlayerPrefs.All)
				sb.AppendLine("  " + kv.Key + " = " + System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
			sb.AppendLine("achievements:");
			foreach (string name in Steamworks.SteamUserStats.StoredAchievements) sb.AppendLine("  " + name);
			return sb.ToString();
		}

		/// <summary>One object: name, position, and what a player would see of it.</summary>
		public static string Describe(GameObject go)
		{
			StringBuilder sb = new StringBuilder(go.name);
			Vector3 p = go.transform.position;
			// Only x and y are printed, with at most two decimals: a position of (3.14159, -2, 0)
			// prints " (3.14, -2)".
			sb.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
			Canvas canvas = go.GetComponent<Canvas>();
			if (canvas != null) sb.Append(canvas.enabled ? " canvas:on" : " canvas:off");
			Text text = go.GetComponent<Text>();
			if (text != null) sb.Append(" text:\"" + text.text + "\"");
			Graphic graphic = go.GetComponent<Graphic>();
			// A Text is also a Graphic, so a label gets both its text and its colour; " off" marks
			// a disabled graphic.
			if (graphic != null) sb.Append(" colour:" + Colour(graphic.color) + (graphic.enabled ? "" : " off"));
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			if (sprite != null && sprite.enabled && sprite.sprite != null) sb.Append(" sprite:" + sprite.sprite.name);
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null) sb.Append(" text:\"" + mesh.text + "\"");
			Animator animator = go.GetComponent<Animator>();
			if (animator != null && animator.state != "") sb.Append(" anim:" + animator.state);
			foreach (AudioSource audio in go.GetComponents<AudioSource>())
				if (audio.isPlaying) sb.Append(string.Format(CultureInfo.InvariantCulture, " audio:{0} {1:0.##}", (audio.clip != null ? audio.clip : audio.LastOneShot).name, audio.volume));
			return sb.ToString();
		}

		static string Colour(Color c)
		{
			// Each channel is scaled to 0-255 and rounded half up by adding .5 before truncating:
			// r = 0.5 gives 128, so opaque white prints #FFFFFFFF.
			return string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", (int)(c.r * 255 + .5f), (int)(c.g * 255 + .5f), (int)(c.b * 255 + .5f), (int)(c.a * 255 + .5f));
		}

		static void Line(StringBuilder sb, GameObject go, int depth)
		{
			sb.AppendLine(new string(' ', depth * 2) + Describe(go));
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Line(sb, child.gameObject, depth + 1);
		}
	}
}
