// Stand-in for I2 Localization: I2.Loc.LocalizationManager over Resources/I2Languages.csv (Key, then one column per language).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static string[] _languages;
        static Dictionary<string, string[]> _terms;

        // Any name is kept; one without a column reads terms in the first language (English).
        public static string CurrentLanguage { get; set; } = "English";

        // The term's text in the current language, or null for an unknown term.
        public static string GetTermTranslation(string Term)
        {
            if (_terms == null) Load();
            string[] row;
            if (!_terms.TryGetValue(Term, out row)) return null;
            int column = Math.Max(Array.IndexOf(_languages, CurrentLanguage), 1);
            return row[column];
        }

        static void Load()
        {
            _terms = new Dictionary<string, string[]>();
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv"));
            _languages = Split(lines[0]);
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0) continue;
                var row = Split(lines[i]);
                _terms[row[0]] = row;
            }
        }

        // One CSV line: fields split on commas, a quoted field may hold commas and doubled quotes.
        static string[] Split(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') field.Append(line[++i]);
                else if (c == '"') quoted = !quoted;
                else if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else field.Append(c);
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }
    }
}
