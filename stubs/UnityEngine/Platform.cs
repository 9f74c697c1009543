// Stand-in for the Unity engine's platform services: the screen, the application, the log, the
// player's saved prefs (kept in a plain JSON file) and JsonUtility (handed on to System.Text.Json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        private static readonly Resolution desktop = new Resolution { width = 1920, height = 1080 };

        public static int width { get; private set; } = desktop.width;

        public static int height { get; private set; } = desktop.height;

        public static bool fullScreen { get; private set; }

        /// <summary>
        /// The desktop's resolution while windowed, the screen's own size while full-screen.
        /// </summary>
        public static Resolution currentResolution => fullScreen ? new Resolution { width = width, height = height } : desktop;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        /// <summary>
        /// The app's version; the start sets it, as Unity takes it from the player settings.
        /// </summary>
        public static string version { get; set; } = "";

        public static bool runInBackground { get; set; }

        public static event Action quitting;

        /// <summary>
        /// No browser is here: the URL is printed instead.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }

        public static void Quit()
        {
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Kept in the file named by the PLAYERPREFS_FILE environment variable, else playerprefs.json in
    /// the working folder, so that settings survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Stored stored;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";

        private static Stored Prefs => stored ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath), Stored.options) : new Stored();

        public static bool HasKey(string key)
        {
            return Prefs.strings.ContainsKey(key) || Prefs.ints.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Prefs.strings.GetValueOrDefault(key, "");
        }

        public static int GetInt(string key)
        {
            return Prefs.ints.GetValueOrDefault(key);
        }

        public static void SetString(string key, string value)
        {
            Prefs.ints.Remove(key);
            Prefs.strings[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Prefs.strings.Remove(key);
            Prefs.ints[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            stored = new Stored();
            Save();
        }

        private static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, Stored.options));
        }

        private class Stored
        {
            internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
