// Stand-in for the Unity engine's PlayerPrefs: ints and strings kept in a plain text
// file (Host.PrefsPath, one "type key value" line each), written on every change so a later run
// sees this run's progress.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(Host.PrefsPath)) return;
            foreach (string line in File.ReadAllLines(Host.PrefsPath))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string value = string.Join("\t", p.Skip(2));
                values[p[1]] = p[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value.Replace("\\n", "\n");
            }
        }

        static void Write()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PrefsPath));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Host.PrefsPath, values.OrderBy(v => v.Key, System.StringComparer.Ordinal).Select(v =>
                (v.Value is int ? "int" : "string") + "\t" + v.Key + "\t" + v.Value.ToString().Replace("\n", "\\n")));
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            Write();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            if (values.Remove(key)) Write();
        }

        public static void Save() => Write();

        // Every key with its value, for the example's "prefs" command.
        public static IEnumerable<KeyValuePair<string, object>> All() => values.OrderBy(v => v.Key, System.StringComparer.Ordinal);
    }
}
