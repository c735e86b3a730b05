// Stand-in for the I2 Localization package (I2.Loc): terms from <Application.dataPath>/Resources/
// I2Languages.csv (header row with "Key" and "English" columns).
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> _terms;
        static string _path;

        // An unknown term (or a missing terms file) gives null.
        public static string GetTermTranslation(string Term)
        {
            var path = Path.Combine(Application.dataPath, "Resources", "I2Languages.csv");
            if (_terms == null || path != _path) Load(_path = path);
            return Term != null && _terms.TryGetValue(Term, out var text) ? text : null;
        }

        static void Load(string file)
        {
            _terms = new Dictionary<string, string>();
            if (!File.Exists(file)) return;
            var rows = ParseCsv(File.ReadAllText(file));
            if (rows.Count == 0) return;
            int key = rows[0].IndexOf("Key"), english = rows[0].IndexOf("English");
            if (key < 0 || english < 0) return;
            for (int i = 1; i < rows.Count; i++)
                if (rows[i].Count > key && rows[i].Count > english && !_terms.ContainsKey(rows[i][key]))
                    _terms[rows[i][key]] = rows[i][english];
        }

        // RFC 4180 style: quoted fields may hold commas, newlines and doubled quotes.
        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else if (c == '"') quoted = false;
                    else field.Append(c);
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(field.ToString()); field.Clear();
                    rows.Add(row); row = new List<string>();
                }
                else field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
            return rows;
        }
    }
}
