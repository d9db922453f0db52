// Stand-in for I2 Localization's LocalizationManager: the terms come from the plain table
// Assets/My/Resources/I2Languages.txt (tab-separated: term, English, Russian); the chosen
// language is kept in PlayerPrefs as I2 does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[] languages;
        static Dictionary<string, string[]> terms;
        static string current;

        static void Load()
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            var table = Resources.Load<TextAsset>("I2Languages");
            var lines = table == null ? new[] { "Term\tEnglish" } : table.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            var header = lines[0].Split('\t');
            languages = header[1..];
            for (int i = 1; i < lines.Length; i++)
            {
                var cells = lines[i].Split('\t');
                terms[cells[0]] = cells[1..];
            }
        }

        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true)
        {
            Load();
            return Array.IndexOf(languages, Language) >= 0;
        }

        /// <summary>At first the saved choice, else the system language when it is in the table, else the first one.</summary>
        public static string CurrentLanguage
        {
            get
            {
                Load();
                if (current == null)
                {
                    var saved = PlayerPrefs.GetString("I2 Language", "");
                    var system = Application.systemLanguage.ToString();
                    current = HasLanguage(saved) ? saved : HasLanguage(system) ? system : languages[0];
                }
                return current;
            }
            set
            {
                if (!HasLanguage(value)) return;
                current = value;
                PlayerPrefs.SetString("I2 Language", value);
            }
        }

        /// <summary>The term in the current language; null when the table lacks it.</summary>
        public static string GetTermTranslation(string Term) => GetTermTranslation(Term, false, 0);

        public static string GetTermTranslation(string Term, bool FixForRTL, int maxLineLengthForRTL)
        {
            Load();
            int column = Array.IndexOf(languages, CurrentLanguage);
            return Term != null && terms.TryGetValue(Term, out var row) && column >= 0 && column < row.Length ? row[column] : null;
        }
    }
}
