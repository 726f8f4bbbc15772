// Stand-in for the Smart Localization plugin (LanguageManager, SmartCultureInfo): the language files shipped with the
// game's data, Localization/Language.<code>.txt beside the program (one "key=value" a line), English to start with.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
	}

	public class LanguageManager
	{
		static LanguageManager instance;
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

#pragma warning disable CA2255 // hooks Engine.Resetting as the assembly loads
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook() { Engine.Resetting += () => instance = null; }
#pragma warning restore CA2255

		static string FileOf(string languageCode) { return Path.Combine(AppContext.BaseDirectory, "Localization", "Language." + languageCode + ".txt"); }

		/// <summary>The text of the key in the current language; null when the file has no such key.</summary>
		public string GetTextValue(string key)
		{
			string value;
			return key != null && texts.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>The language if its file is present, else null.</summary>
		public SmartCultureInfo GetCultureInfo(string languageCode)
		{
			return languageCode != null && File.Exists(FileOf(languageCode)) ? new SmartCultureInfo { languageCode = languageCode } : null;
		}

		/// <summary>Reads that language's file; a language without a file leaves the current one (logged).</summary>
		public void ChangeLanguage(string languageCode)
		{
			if (GetCultureInfo(languageCode) == null)
			{
				Engine.Log("SmartLocalization: no language file for '" + languageCode + "'");
				return;
			}
			texts.Clear();
			foreach (string line in File.ReadAllLines(FileOf(languageCode)))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) texts[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
	}
}
