// Stand-in for SmartLocalization's LanguageManager: the texts of the current language.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	/// <summary>
	/// The texts of one language, read from "Localization/&lt;culture&gt;.txt" under Resources: one
	/// key=value a line, "\n" in a value is a line break, a line starting with # is a comment.
	/// Lives on its own object across scenes, made on first use.
	/// </summary>
	public class LanguageManager : MonoBehaviour
	{
		private static LanguageManager _instance;

		private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

		/// <summary>
		/// Raised after ChangeLanguage has read the new texts.
		/// </summary>
		public ChangeLanguageEventHandler OnChangeLanguage;

		public static LanguageManager Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("LanguageManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<LanguageManager>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// False before the first use and once the manager is destroyed.
		/// </summary>
		public static bool HasInstance
		{
			get { return _instance != null; }
		}

		/// <summary>
		/// Reads the texts of the culture (e.g. "en-US") in place of the current ones. An unknown
		/// culture is logged and changes nothing.
		/// </summary>
		public void ChangeLanguage(string languageName)
		{
			string text = Resources.ReadText("Localization/" + languageName, ".txt");
			if (text == null)
			{
				Debug.LogError("Language '" + languageName + "' is not found");
				return;
			}

			_texts.Clear();
			foreach (string line in text.Split('\n'))
			{
				string entry = line.TrimEnd('\r');
				int eq = entry.IndexOf('=');
				if (entry.StartsWith("#") || eq < 0)
					continue;
				_texts[entry.Substring(0, eq)] = entry.Substring(eq + 1).Replace("\\n", "\n");
			}

			if (OnChangeLanguage != null)
				OnChangeLanguage(this);
		}

		/// <summary>
		/// The text of the key in the current language, or null (logged) for an unknown key.
		/// </summary>
		public string GetTextValue(string key)
		{
			string value;
			if (!_texts.TryGetValue(key, out value))
			{
				Debug.LogWarning("Text '" + key + "' is not found");
				return null;
			}
			return value;
		}
	}
}
