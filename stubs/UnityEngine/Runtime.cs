// Stand-in for the engine: time, input, logging, application, resources, GUI text and attributes.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Provides time, keyboard input, logging and a few application, resource, texture and GUI
    /// calls, read from or written to EngineHost's state. Several members hold fixed values here,
    /// such as Application.isEditor always being false.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        internal static int frameCount;
    }

    public enum KeyCode
    {
        None, W, A, S, D, Space, Keypad0, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return EngineHost.s_Held.Contains(key); }

        /// <summary>
        /// True only in the frame the key went down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return GetKey(key) && !EngineHost.s_Previous.Contains(key); }

        /// <summary>
        /// "Horizontal" and "Vertical" from A/D, W/S and the arrow keys, as -1, 0 or 1.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            // Keys map straight to full values, as Unity's raw axis does, without the smoothing
            // Unity applies to these axes.
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        private static float Axis(KeyCode key, KeyCode arrow) { return GetKey(key) || GetKey(arrow) ? 1f : 0f; }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message, Object context = null) { Write("Warning: " + message); }
        public static void LogError(object message, Object context = null) { Write("Error: " + message); }
        public static void LogException(Exception exception, Object context = null) { Write("Exception: " + exception); }

        private static void Write(string line)
        {
            lock (EngineHost.Log) EngineHost.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        /// <summary>
        /// Builds the registered scene at the end of the frame.
        /// </summary>
        public static void LoadLevelAdditive(string name) { EngineHost.LoadScene(name, -1); }

        public static void LoadLevelAdditive(int index) { EngineHost.LoadScene(null, index); }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.txt from the program's folder; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Any type other than TextAsset gives null here, while Unity also loads other asset
            // types.
            if (typeof(T) != typeof(TextAsset) || !File.Exists(file)) return null;
            return (T)(Object)new TextAsset { text = File.ReadAllText(file).Replace("\r\n", "\n") };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }

        public override string ToString() { return text; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// Takes the size from a PNG's header; false when the data is no PNG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // Only the header size is read, and no pixels are loaded. JPG data, which Unity also
            // decodes, returns false here.
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < signature.Length; i++) if (data[i] != signature[i]) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class GUILayout
    {
        public static string TextArea(string text, params object[] options)
        {
            EngineHost.GuiText.Add(text);
            return text;
        }

        public static void Space(float pixels) { EngineHost.GuiText.Add(string.Empty); }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;

        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }
}
