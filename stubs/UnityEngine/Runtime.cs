// Stand-in for Unity's runtime services: Time, Application (platform, data path, language from the
// environment), Screen, Input, Debug, scene loading and the asset types that Resources gives.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional }

    public enum KeyCode { Escape }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Taken from the UNITY_PLATFORM environment variable, Android when unset or unknown; Unity
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.Android;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Sword");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage =>
            (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English;

        public static void Quit() => Player.sQuit = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, whereas Unity reports the real screen size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => sHeld.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture2D : Object
    {
        internal byte[] mBytes;

        /// <summary>
        /// Hands back the stored byte array itself without encoding anything, unlike Unity, which
        /// encodes the texture's pixels as PNG.
        /// </summary>
        public byte[] EncodeToPNG() => mBytes;
    }

    public class Sprite : Object
    {
        public float pixelsPerUnit => 100f;
        public Rect rect { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length => 1f;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.sPendingScene = sceneName;
    }
}
