// Stand-in for the Unity engine (UnityEngine.dll): small saved settings, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> s_values;

        // One line per key: key, tab, value (with \\, \t and \n escaped).
        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    string file = Path.Combine(Player.PersistentDataPath, FileName);
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return s_values;
            }
        }

        /// <summary>
        /// Each SetInt, SetString and DeleteKey call rewrites the whole file at once. Unity holds
        /// changes in memory until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
                sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
            Directory.CreateDirectory(Player.PersistentDataPath);
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, FileName), sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        internal static void Unload()
        {
            s_values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int value;
            // Keys carry no type here, so a value stored by SetString as "5" reads back as 5.
            // Unity keeps each key's type and returns the default for a key stored as a string.
            if (Values.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue)
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }
    }
}
