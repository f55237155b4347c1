// Stand-in for the Unity engine: the platform (application, saved preferences, log, input, time, chance) and the
// Android device, whose every call is written to the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;

        // $PERSISTENT_DATA_PATH when set, else a folder in the user's home.
        public static string persistentDataPath =>
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".lastdragon")).FullName;

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ko": return SystemLanguage.Korean;
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return SystemLanguage.Chinese;
                    case "en": return SystemLanguage.English;
                    // Any language but these four gives Unknown, where Unity names many more.
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        // Ends the host's loop.
        public static void Quit() => Host.quit = true;
    }

    // Kept in PlayerPrefs.json under the persistent data path.
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != file)
                {
                    file = path;
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Writes the file on every call, where Unity saves on quit or on PlayerPrefs.Save.
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 1 and read-only, unlike Unity, where scripts can set it.
        /// </summary>
        public static float timeScale => 1f;
    }

    public static class Random
    {
        static System.Random chance = new System.Random();

        public static void InitState(int seed) => chance = new System.Random(seed);

        // From min up to, but not including, max.
        public static int Range(int min, int max) => max > min ? chance.Next(min, max) : min;

        // From min up to and including max.
        public static float Range(float min, float max) => min + (float)chance.NextDouble() * (max - min);
    }

    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className) { this.className = className; }

        /// <summary>
        /// Only logs the call, unlike Unity, which invokes the Java method on the device.
        /// </summary>
        public void Call(string methodName, params object[] args) =>
            Debug.Log($"{className}.{methodName}({string.Join(", ", args)})");

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            Debug.Log($"{this}.{fieldName}");
            return (T)new AndroidJavaObject($"{this}.{fieldName}");
        }

        public T CallStatic<T>(string methodName) where T : AndroidJavaObject
        {
            Call(methodName);
            return (T)new AndroidJavaObject(ToString());
        }
    }
}
