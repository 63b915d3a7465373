// Stand-in for the SmartLocalization library: texts by key for the current language, read from
// the game's plain key=value files in Resources/Localization (one per language code).
using System.Collections.Generic;
using System.IO;
using System;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class LanguageManager
	{
		private static LanguageManager instance;
		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public event ChangeLanguageEventHandler OnChangeLanguage;

		/// <summary>
		/// Made on first use, in English.
		/// </summary>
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

		public static bool HasInstance { get { return instance != null; } }

		public string GetTextValue(string key)
		{
			return texts.TryGetValue(key, out string text) ? text : null;
		}

		public void ChangeLanguage(string languageCode)
		{
			texts.Clear();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".txt")))
			{
				int separator = line.IndexOf('=');
				if (separator > 0) texts[line.Substring(0, separator)] = line.Substring(separator + 1);
			}
			OnChangeLanguage?.Invoke(this);
		}
	}
}
