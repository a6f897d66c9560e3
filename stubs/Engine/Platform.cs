// Stand-in for the engine's platform services: a display with a few modes (SetResolution kept),
// quality levels, the persistent data folder (from PERSISTENT_DATA_PATH, else a folder of the
// user's), the legacy keyboard, and JsonUtility for the data files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct RefreshRate
    {
        public uint numerator, denominator;
        public double value => denominator == 0 ? 0 : (double)numerator / denominator;
    }

    public struct Resolution
    {
        public int width, height;
        public RefreshRate refreshRateRatio;
        public override string ToString() => $"{width} x {height} @ {refreshRateRatio.value}Hz";
    }

    public static class Screen
    {
        static Resolution Mode(int w, int h, uint hz) => new() { width = w, height = h, refreshRateRatio = new RefreshRate { numerator = hz, denominator = 1 } };

        /// <summary>The display's modes; the desktop runs the last 60 Hz one.</summary>
        public static Resolution[] resolutions { get; } =
            { Mode(1280, 720, 60), Mode(1600, 900, 60), Mode(1920, 1080, 60), Mode(1920, 1080, 144) };

        /// <summary>
        /// Fixed to the third entry (1920 x 1080 at 60 Hz), whatever SetResolution is given; Unity
        /// reports the display's actual mode.
        /// </summary>
        public static Resolution currentResolution => resolutions[2];
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static FullScreenMode fullScreenMode { get; set; }

        /// <summary>
        /// The rate argument is ignored here and only width, height and mode are kept, while Unity
        /// also uses the refresh rate when it switches a full-screen display.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode mode, RefreshRate rate)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = mode;
        }

        internal static void Reset()
        {
            width = currentResolution.width;
            height = currentResolution.height;
            fullScreenMode = FullScreenMode.FullScreenWindow;
            QualitySettings.SetQualityLevel(2);
            Cursor.Reset();
        }
    }

    public static class QualitySettings
    {
        static int _level = 2;
        /// <summary>
        /// A fixed list of three levels, where Unity takes the levels from the project's quality
        /// settings.
        /// </summary>
        public static string[] names { get; } = { "Low", "Medium", "High" };
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index) => _level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public enum KeyCode { None, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Space = 32, Escape = 27, Return = 13, RightShift = 303, LeftShift = 304 }

    /// <summary>The legacy keyboard: the host presses a key for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> Down = new();
        static readonly HashSet<KeyCode> Next = new();
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        /// <summary>Host: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => Next.Add(key);

        internal static void BeginFrame()
        {
            Down.Clear();
            Down.UnionWith(Next);
            Next.Clear();
        }

        internal static void Reset() { Down.Clear(); Next.Clear(); }
    }

    /// <summary>Fills a ScriptableObject's serialized fields from JSON; object references are left as they are.</summary>
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            Fill(objectToOverwrite, doc.RootElement);
        }

        static void Fill(object target, JsonElement e)
        {
            foreach (var f in StandIn.Copier.SerializedFields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var v) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    f.SetValue(target, Read(v, f.FieldType));
        }

        static object Read(JsonElement v, Type t)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.Null ? null : v.GetString();
            if (t == typeof(int)) return v.GetInt32();
            if (t == typeof(float)) return v.GetSingle();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()!) : Enum.ToObject(t, v.GetInt32());
            if (typeof(Object).IsAssignableFrom(t)) return null;
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item!));
                foreach (var x in v.EnumerateArray()) list!.Add(Read(x, item));
                if (!t.IsArray) return list;
                var arr = Array.CreateInstance(item, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            var obj = StandIn.Copier.New(t);
            Fill(obj, v);
            return obj;
        }
    }
}
