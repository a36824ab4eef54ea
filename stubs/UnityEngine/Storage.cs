// Stand-in for Unity's PlayerPrefs, Resources, TextAsset and TouchScreenKeyboard (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
    // Kept in the XML file named by the PLAYERPREFS_FILE environment variable (default playerprefs.xml), written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.xml"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (XElement e in XDocument.Load(FilePath).Root.Elements("pref"))
                        {
                            values[(string)e.Attribute("key")] = e.Value;
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            // The next read then loads from the file PLAYERPREFS_FILE names at that moment.
            // Unity's DeleteAll just removes every key.
            values = null;
            File.Delete(FilePath);
        }

        public static void Save()
        {
            XElement root = new XElement("prefs");
            foreach (KeyValuePair<string, string> pair in Values)
            {
                root.Add(new XElement("pref", new XAttribute("key", pair.Key), pair.Value));
            }
            new XDocument(root).Save(FilePath);
        }
    }

    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }

        public override string ToString()
        {
            return text;
        }
    }

    // Resources.Load reads the files that the game's build copies to Resources/ beside the program.
    public static class Resources
    {
        /// <summary>
        /// Unlike Unity's Resources.Load, which returns any asset packed into the build, this reads
        /// only files under Resources beside the program. It tries .xml, then .txt, then the bare
        /// path, and wraps the first found in a TextAsset.
        /// </summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (string ext in new[] { ".xml", ".txt", "" })
            {
                string file = Path.Combine(dir, path + ext);
                if (File.Exists(file))
                {
                    return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                }
            }
            return null;
        }
    }

    // Stays open until the player's `type` command gives its text.
    public sealed class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard Current { get; private set; }

        public string text { get; set; }
        public bool active { get; private set; }

        public static TouchScreenKeyboard Open(string text)
        {
            Current = new TouchScreenKeyboard { text = text, active = true };
            return Current;
        }

        // Driven by the player and tests only: the keyboard returns this text and closes.
        public static void Type(string text)
        {
            if (Current != null)
            {
                Current.text = text;
                Current.active = false;
                Current = null;
            }
        }
    }
}
