// Stand-in for the engine's platform services: PlayerPrefs (a JSON file PlayerPrefs.json under
// Application.persistentDataPath), Application, Screen, SystemInfo and GUIUtility (the copy buffer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Save 时写入文件；数据目录变化时重新读取</summary>
    public static class PlayerPrefs
    {
        static string dir;
        static Dictionary<string, string> d;
        static string F => Path.Combine(dir, "PlayerPrefs.json");
        static Dictionary<string, string> D
        {
            get
            {
                var p = Application.persistentDataPath;
                if (d == null || p != dir)
                {
                    dir = p;
                    d = File.Exists(F) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(F)) : new Dictionary<string, string>();
                }
                return d;
            }
        }
        /// <summary>宿主用：丢掉内存中的值，下次使用时重新读文件</summary>
        public static void Reload() => d = null;
        public static void Save()
        {
            var data = D;
            File.WriteAllText(F, JsonSerializer.Serialize(data));
        }
        static void Set(string k, string v) => D[k] = v;
        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) => D.Remove(key);
        public static void DeleteAll() => D.Clear();
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        /// <summary>
        /// Every value is kept as text, so a key can be read back as another type (SetInt("k", 3),
        /// then GetFloat gives 3f and GetString gives "3"); Unity keeps the type and gives the
        /// default on a mismatch.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key, null), out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static float GetFloat(string key, float defaultValue = 0) => float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static class Application
    {
        static string Env(string name, string def) => Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : def;
        /// <summary>MELRITRO_DATA_DIR，默认 ~/.melritro（总是存在）</summary>
        public static string persistentDataPath => Directory.CreateDirectory(Env("MELRITRO_DATA_DIR", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".melritro"))).FullName;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string version => Env("MELRITRO_APP_VERSION", "1.0.0");
        /// <summary>
        /// Only logs the address, whereas Unity's OpenURL opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Log.Add("OpenURL " + url);
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    /// <summary>宿主可改 width/height</summary>
    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "PC";
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>由机器名和数据目录算出，同一目录下不变</summary>
        public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(deviceName + Application.persistentDataPath))).ToLowerInvariant();
    }

    public static partial class EngineHost
    {
        static partial void ResetPeriphery() => PlayerPrefs.Reload();
    }

    public static class GUIUtility
    {
        static string buffer = "";
        /// <summary>
        /// Setting only stores and logs the text; the system clipboard is never read or written,
        /// unlike in Unity.
        /// </summary>
        public static string systemCopyBuffer { get => buffer; set => EngineHost.Log.Add("Copy " + (buffer = value)); }
    }
}
