// Stand-in for SmartLocalization's LanguageManager: a language is supported when its file
// Resources/Localization/<code>.txt exists; that file's "key=value" lines are the texts shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
	/// <summary>
	/// A plain class made on first use of Instance here, where SmartLocalization's LanguageManager
	/// is a MonoBehaviour on its own GameObject.
	/// </summary>
	public class LanguageManager
	{
		const string ResourceFolder = "Localization/";

		static LanguageManager instance;

		readonly Dictionary<string, string> texts = new Dictionary<string, string> ();

		public static LanguageManager Instance {
			get {
				if (instance == null)
					instance = new LanguageManager ();
				return instance;
			}
		}

		public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

		public SmartCultureInfo GetCultureInfo (string languageCode)
		{
			if (!IsLanguageSupported (languageCode))
				return null;
			CultureInfo culture = CultureInfo.GetCultureInfo (languageCode);
			string name = culture.NativeName;
			return new SmartCultureInfo (languageCode, char.ToUpper (name [0], culture) + name.Substring (1));
		}

		public SmartCultureInfo GetDeviceCultureIfSupported ()
		{
			return GetCultureInfo (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
		}

		public bool IsCultureSupported (SmartCultureInfo cultureInfo)
		{
			return cultureInfo != null && IsLanguageSupported (cultureInfo.languageCode);
		}

		bool IsLanguageSupported (string languageCode)
		{
			return !string.IsNullOrEmpty (languageCode) && Resources.Load<TextAsset> (ResourceFolder + languageCode) != null;
		}

		public void ChangeLanguage (SmartCultureInfo cultureInfo)
		{
			if (cultureInfo != null)
				ChangeLanguage (cultureInfo.languageCode);
		}

		public void ChangeLanguage (string languageCode)
		{
			SmartCultureInfo culture = GetCultureInfo (languageCode);
			if (culture == null) {
				Debug.LogError ("LanguageManager: language not supported: " + languageCode);
				return;
			}
			texts.Clear ();
			string file = Resources.Load<TextAsset> (ResourceFolder + languageCode).text;
			foreach (string line in file.Split (new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
				int separator = line.IndexOf ('=');
				if (separator > 0)
					texts [line.Substring (0, separator).Trim ()] = line.Substring (separator + 1);
			}
			CurrentlyLoadedCulture = culture;
		}

		public string GetTextValue (string key)
		{
			string value;
			return key != null && texts.TryGetValue (key, out value) ? value : null;
		}
	}
}
