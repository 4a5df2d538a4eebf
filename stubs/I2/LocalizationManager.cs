// Stand-in for I2 Localization (I2.Loc): the terms of Resources/Localization/Terms.csv (Key, then one column per language code).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        static List<string> codes;
        static Dictionary<string, string[]> terms;
        static int current;
        static bool localizePending;
        internal static readonly List<RegisterGlobalParameters> ParamManagers = new List<RegisterGlobalParameters>();

        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager() => Engine.Ticked += () => { if (localizePending) LocalizeAll(true); };

        static void Load()
        {
            if (terms != null) return;
            codes = new List<string>();
            terms = new Dictionary<string, string[]>();
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", "Terms.csv");
            if (!File.Exists(path)) return;
            var rows = ParseCsv(File.ReadAllText(path));
            if (rows.Count == 0) return;
            for (int i = 1; i < rows[0].Count; i++) codes.Add(rows[0][i].Trim());
            for (int r = 1; r < rows.Count; r++)
            {
                var row = rows[r];
                if (row.Count == 0 || row[0].Length == 0) continue;
                var values = new string[codes.Count];
                for (int i = 0; i < values.Length; i++) values[i] = i + 1 < row.Count ? row[i + 1] : "";
                terms[row[0]] = values;
            }
        }

        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(cell.ToString()); cell.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
            return rows;
        }

        /// <summary>Setting a code (or one of its region variants, "en-US" → "en") switches language; the localize pass runs in the next frame.</summary>
        public static string CurrentLanguageCode
        {
            get { Load(); return codes.Count > 0 ? codes[current] : ""; }
            set
            {
                Load();
                int i = codes.IndexOf(value);
                if (i < 0 && value != null) i = codes.IndexOf(value.Split('-')[0]);
                if (i < 0 || i == current) return;
                current = i;
                localizePending = true;
            }
        }

        /// <summary>
        /// allowRegions and SkipDisabled are ignored, so every language column comes back. I2 can
        /// leave out disabled languages and region variants.
        /// </summary>
        public static List<string> GetAllLanguagesCode(bool allowRegions = true, bool SkipDisabled = true)
        {
            Load();
            return new List<string>(codes);
        }

        /// <summary>The culture's English name ("es" → "Spanish").</summary>
        public static string GetLanguageFromCode(string Code, bool exactMatch = true)
        {
            try { return CultureInfo.GetCultureInfo(Code).EnglishName; }
            catch (CultureNotFoundException) { return Code; }
        }

        /// <summary>The current language's text, else the first language's, else the term itself.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            // FixForRTL, the RTL line options, localParametersRoot and overrideLanguage are
            // ignored here. Text is never reshaped for right-to-left languages and always comes
            // from the current language. I2 applies its RTL fix and translates into an override
            // language when one is given.
            Load();
            if (Term == null || !terms.TryGetValue(Term, out var values)) return Term;
            string text = values[current];
            if (string.IsNullOrEmpty(text)) text = values[0];
            if (string.IsNullOrEmpty(text)) return Term;
            if (applyParameters) ApplyLocalizationParams(ref text, allowLocalizedParameters);
            return text;
        }

        /// <summary>Replaces each {[NAME]} with the value of the first enabled global parameter provider that knows NAME.</summary>
        public static void ApplyLocalizationParams(ref string translation, bool allowLocalizedParameters = true)
        {
            if (translation == null) return;
            ParamManagers.RemoveAll(p => p == null);
            int start = 0;
            while ((start = translation.IndexOf("{[", start, StringComparison.Ordinal)) >= 0)
            {
                int end = translation.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0) break;
                string name = translation.Substring(start + 2, end - start - 2), value = null;
                foreach (var p in ParamManagers.ToArray())
                    if ((value = p.GetParameterValue(name)) != null) break;
                if (value == null) { start = end + 2; continue; }
                translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                start += value.Length;
            }
        }

        /// <summary>Relocalizes every enabled Localize component, then raises OnLocalizeEvent.</summary>
        public static void LocalizeAll(bool Force = false)
        {
            localizePending = false;
            foreach (var l in UnityEngine.Object.FindObjectsOfType<Localize>()) l.OnLocalize(Force);
            OnLocalizeEvent?.Invoke();
        }
    }
}
