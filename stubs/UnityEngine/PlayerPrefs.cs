// Stand-in for the game engine's saved preferences: values in memory, written to a text file by Save and read back on first use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// The file holds one value a line: the type (f, i or s), the key and the value, separated by
    /// tabs, with backslash, tab and line breaks escaped.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static bool loaded;

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            Load();
            return values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            Load();
            return values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            Load();
            return values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Load();
            values[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Load();
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            Load();
            return values.ContainsKey(key);
        }

        public static void Save()
        {
            Load();
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> entry in values)
            {
                string type;
                string value;
                if (entry.Value is float f)
                {
                    type = "f";
                    value = f.ToString("R", CultureInfo.InvariantCulture);
                }
                else if (entry.Value is int i)
                {
                    type = "i";
                    value = i.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    type = "s";
                    value = (string)entry.Value;
                }
                text.Append(type).Append('\t').Append(Escape(entry.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            // Values reach the file only through this call in this class; Unity also writes its
            // preferences to disk on its own when the application quits.
            File.WriteAllText(FilePath(), text.ToString());
        }

        /// <summary>
        /// Drops the values in memory, so the next use reads the file again (as after a restart).
        /// </summary>
        internal static void Forget()
        {
            values.Clear();
            loaded = false;
        }

        private static string FilePath()
        {
            // The file defaults to playerprefs.txt in the working directory, whereas Unity keeps
            // preferences in per-platform storage such as the Windows registry.
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            return string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
        }

        private static void Load()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            string path = FilePath();
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "f":
                        values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "i":
                        values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "s":
                        values[key] = value;
                        break;
                }
            }
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    i++;
                    switch (text[i])
                    {
                        case 't':
                            c = '\t';
                            break;
                        case 'n':
                            c = '\n';
                            break;
                        case 'r':
                            c = '\r';
                            break;
                        default:
                            c = text[i];
                            break;
                    }
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
