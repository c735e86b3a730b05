// Stand-in for the I2 Localization package (I2.Loc): terms from <Application.dataPath>/Resources/
// I2Languages.csv (header row with "Key" and "English" columns; plain comma-separated lines).
using System.Collections.Generic;
using System.IO;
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
            var rows = File.ReadAllLines(file);
            if (rows.Length == 0) return;
            var header = new List<string>(rows[0].Split(','));
            int key = header.IndexOf("Key"), english = header.IndexOf("English");
            if (key < 0 || english < 0) return;
            for (int i = 1; i < rows.Length; i++)
            {
                var row = rows[i].Split(',');
                if (row.Length > key && row.Length > english && !_terms.ContainsKey(row[key]))
                    _terms[row[key]] = row[english];
            }
        }
    }
}
