// Replacement for the SimpleLocalization library: a small working version of the calls the game
// makes. The texts are read lazily from Localization.tsv beside the program: tab-separated, a
// header row "Key<TAB>English<TAB>Russian..." (the first language is the base one), then one row per
// key. Cells are taken as they are, so keys and texts may start or end with spaces.
using System;
using System.Collections.Generic;
using System.IO;

namespace SimpleLocalization.Models
{
    /// <summary>
    /// A language of the texts; Id is its column header, e.g. "English".
    /// </summary>
    public class Language
    {
        public Language(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// Texts by key in the current language.
    /// </summary>
    public static class Sl
    {
        private const string FileName = "Localization.tsv";

        private static List<Language> _languages;
        /// <summary>
        /// Key to texts, one per language in the order of _languages.
        /// </summary>
        private static Dictionary<string, string[]> _texts;
        private static Language _currentLanguage;

        public static Language CurrentLanguage
        {
            get
            {
                Load();
                return _currentLanguage;
            }
        }

        /// <summary>
        /// The first language column; its text stands in where a translation is missing.
        /// </summary>
        public static Language BaseLanguage
        {
            get
            {
                Load();
                return _languages[0];
            }
        }

        /// <summary>
        /// The same list and instances on every call.
        /// </summary>
        public static List<Language> GetLanguages()
        {
            Load();
            return _languages;
        }

        /// <summary>
        /// Unknown ids are ignored.
        /// </summary>
        public static void ChangeLanguage(string id)
        {
            Load();
            for (int i = 0; i < _languages.Count; i++)
            {
                if (_languages[i].Id == id)
                {
                    _currentLanguage = _languages[i];
                    return;
                }
            }
        }

        /// <summary>
        /// The text in the current language, else in the base language, else the key itself.
        /// </summary>
        public static string GetValue(string key)
        {
            Load();
            if (key == null || !_texts.TryGetValue(key, out string[] texts))
            {
                return key;
            }

            string text = texts[_languages.IndexOf(_currentLanguage)];
            if (string.IsNullOrEmpty(text))
            {
                text = texts[0];
            }
            return string.IsNullOrEmpty(text) ? key : text;
        }

        private static void Load()
        {
            if (_languages != null)
            {
                return;
            }

            _languages = new List<Language>();
            _texts = new Dictionary<string, string[]>();

            string path = Path.Combine(AppContext.BaseDirectory, FileName);
            string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            if (lines.Length > 0)
            {
                string[] header = lines[0].Split('\t');
                for (int i = 1; i < header.Length; i++)
                {
                    _languages.Add(new Language(header[i].Trim()));
                }
            }

            // Without a file every key stands for itself in one language.
            if (_languages.Count == 0)
            {
                _languages.Add(new Language("English"));
            }

            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                {
                    continue;
                }

                string[] cells = lines[i].Split('\t');
                var texts = new string[_languages.Count];
                for (int j = 0; j < texts.Length; j++)
                {
                    texts[j] = j + 1 < cells.Length ? cells[j + 1] : string.Empty;
                }
                _texts[cells[0]] = texts;
            }

            _currentLanguage = _languages[0];
        }
    }
}
