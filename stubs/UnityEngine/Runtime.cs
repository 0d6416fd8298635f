// Stand-in for the Unity engine: maths, random numbers, layers, time, logging, application, scenes and prefs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>Float maths helpers.</summary>
    public static class Mathf
    {
        public static float Abs(float f) { return System.Math.Abs(f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        /// <summary>
        /// Moves current towards target like a critically damped spring reaching it in about
        /// smoothTime; velocity carries between calls. Uses Time.deltaTime.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float dt = Time.deltaTime;
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * dt;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (currentVelocity + omega * change) * dt;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            float result = target + (change + temp) * decay;
            if ((target - current > 0f) == (result > target))
            {
                result = target;
                currentVelocity = 0f;
            }
            return result;
        }
    }

    /// <summary>Random numbers: System.Random, seeded by InitState when called.</summary>
    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }

        /// <summary>An int in [min, max) (min when max &lt;= min).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        /// <summary>A float in [0, 1].</summary>
        public static float value
        {
            get { return (float)rng.NextDouble(); }
        }
    }

    /// <summary>A set of layers as a bit mask; also the layer name table.</summary>
    public struct LayerMask
    {
        internal static readonly Dictionary<int, string> Names = new Dictionary<int, string>
        {
            { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" },
        };

        private int mask;

        /// <summary>The bit mask.</summary>
        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        /// <summary>The layer number of a name, -1 when unknown.</summary>
        public static int NameToLayer(string layerName)
        {
            foreach (KeyValuePair<int, string> pair in Names)
            {
                if (pair.Value == layerName)
                {
                    return pair.Key;
                }
            }
            return -1;
        }

        /// <summary>The name of a layer number, "" when unknown.</summary>
        public static string LayerToName(int layer)
        {
            string name;
            return Names.TryGetValue(layer, out name) ? name : "";
        }

        public static implicit operator int(LayerMask mask) { return mask.mask; }

        public static implicit operator LayerMask(int value)
        {
            LayerMask result = new LayerMask();
            result.mask = value;
            return result;
        }
    }

    /// <summary>Frame timing, set by the frame loop (EngineHost.Frame).</summary>
    public static class Time
    {
        internal static double now;

        /// <summary>Scaled seconds of this frame (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float fixedDeltaTime { get { return 0.02f; } }

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get { return (float)now; } }

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>Logging through EngineHost.Output.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Print("[log] " + Text(message));
        }

        public static void LogWarning(object message)
        {
            EngineHost.Print("[warning] " + Text(message));
        }

        public static void LogError(object message)
        {
            EngineHost.Print("[error] " + Text(message));
        }

        /// <summary>Draws nothing here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : System.Convert.ToString(message, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>The player: scene loads, URLs, quitting.</summary>
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Old name of SceneManager.LoadScene.</summary>
        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        public static void OpenURL(string url)
        {
            EngineHost.Print("[url] " + url);
        }

        public static void Quit()
        {
            EngineHost.Print("[quit]");
            EngineHost.QuitRequested = true;
        }
    }

    /// <summary>Int settings kept in "prefs.txt" in EngineHost.SaveFolder (in memory only while none is set).</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        private static string folder;

        internal static string Folder
        {
            get
            {
                return folder;
            }
            set
            {
                folder = value;
                values.Clear();
                string path = FilePath();
                if (path == null || !File.Exists(path))
                {
                    return;
                }
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.LastIndexOf('\t');
                    int number;
                    if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    {
                        values[line.Substring(0, tab)] = number;
                    }
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        private static void Save()
        {
            string path = FilePath();
            if (path == null)
            {
                return;
            }
            Directory.CreateDirectory(folder);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(path, lines);
        }

        private static string FilePath()
        {
            return string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "prefs.txt");
        }
    }

    /// <summary>Whether SendMessage reports a missing receiver.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    /// <summary>Marks a private field as serialized (copied by Instantiate).</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute
    {
    }

    /// <summary>Inspector only.</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class HideInInspector : System.Attribute
    {
    }

    /// <summary>Inspector only.</summary>
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>Inspector only.</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>Editor only: no effect here.</summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : System.Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A loaded scene.</summary>
    public struct Scene
    {
        /// <summary>The scene's name.</summary>
        public string name { get; internal set; }
    }

    /// <summary>Scene loading: the load happens at the end of the frame (EngineHost.LoadSceneNow).</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.PendingScene = sceneName;
        }

        public static Scene GetActiveScene()
        {
            Scene scene = new Scene();
            scene.name = EngineHost.SceneName;
            return scene;
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>A callback without arguments.</summary>
    public delegate void UnityAction();
}

namespace UnityEngine.Rendering
{
    /// <summary>Whether a renderer casts shadows (nothing is drawn here).</summary>
    public enum ShadowCastingMode
    {
        Off,
        On,
    }
}
