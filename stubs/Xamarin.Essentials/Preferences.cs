// Stand-in for Xamarin.Essentials (package Xamarin.Essentials): Preferences.
// Values are kept in a file in the app's data folder (each line holds key, type and value), read once and written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps preferences in a tab-separated file under DataFolder, not in the platform store. Load
    /// reads the file once into m_Values, and each Write or changing Remove rewrites the whole file
    /// from that cache. Setting DataFolder drops the cache, so the next call reads the new folder's
    /// file. Unlike Xamarin.Essentials, there are only string, int and bool overloads, with no
    /// sharedName, long, double or DateTime variants.
    /// </summary>
    public static class Preferences
    {
        private const string FILE_NAME = "xamarin.essentials.preferences";

        private static readonly object m_Lock = new object();
        private static string m_DataFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BarBack");

        /// <summary>
        /// The app's data folder where the preferences file is kept; the host sets it before the app starts.
        /// </summary>
        public static string DataFolder
        {
            get { return m_DataFolder; }
            set { lock (m_Lock) { m_DataFolder = value; m_Values = null; } }
        }

        private static string FilePath => Path.Combine(m_DataFolder, FILE_NAME);

        private static Dictionary<string, (string Type, string Value)> m_Values;

        public static bool ContainsKey(string key)
        {
            lock (m_Lock)
            {
                return Load().ContainsKey(key);
            }
        }

        public static void Remove(string key)
        {
            lock (m_Lock)
            {
                var values = Load();
                if (values.Remove(key))
                {
                    Save(values);
                }
            }
        }

        public static string Get(string key, string defaultValue) => Read(key, "string", defaultValue, x => x);

        public static int Get(string key, int defaultValue) => Read(key, "int", defaultValue, x => int.Parse(x, CultureInfo.InvariantCulture));

        public static bool Get(string key, bool defaultValue) => Read(key, "bool", defaultValue, bool.Parse);

        public static void Set(string key, string value) => Write(key, "string", value);

        public static void Set(string key, int value) => Write(key, "int", value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, bool value) => Write(key, "bool", value.ToString());

        private static T Read<T>(string key, string type, T defaultValue, Func<string, T> parse)
        {
            lock (m_Lock)
            {
                if (!Load().TryGetValue(key, out var stored))
                {
                    return defaultValue;
                }

                // as on the device, a value stored as another type can't be read as this one
                if (stored.Type != type)
                {
                    throw new InvalidCastException($"Preference '{key}' is a {stored.Type}, not a {type}");
                }

                return parse(stored.Value);
            }
        }

        private static void Write(string key, string type, string value)
        {
            lock (m_Lock)
            {
                var values = Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = (type, value);
                }
                Save(values);
            }
        }

        private static Dictionary<string, (string Type, string Value)> Load()
        {
            if (m_Values != null)
            {
                return m_Values;
            }

            var values = new Dictionary<string, (string Type, string Value)>();
            m_Values = values;
            if (!File.Exists(FilePath))
            {
                return values;
            }

            foreach (var line in File.ReadAllLines(FilePath))
            {
                var parts = line.Split('\t');
                if (parts.Length == 3)
                {
                    values[Unescape(parts[0])] = (parts[1], Unescape(parts[2]));
                }
            }
            return values;
        }

        private static void Save(Dictionary<string, (string Type, string Value)> values)
        {
            Directory.CreateDirectory(m_DataFolder);
            var lines = new List<string>();
            foreach (var pair in values)
            {
                lines.Add($"{Escape(pair.Key)}\t{pair.Value.Type}\t{Escape(pair.Value.Value)}");
            }
            File.WriteAllLines(FilePath, lines);
        }

        private static string Escape(string text) =>
            text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string text)
        {
            var builder = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    builder.Append(text[i] == 't' ? '\t' : text[i] == 'n' ? '\n' : text[i] == 'r' ? '\r' : text[i]);
                }
                else
                {
                    builder.Append(text[i]);
                }
            }
            return builder.ToString();
        }
    }
}
