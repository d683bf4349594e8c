// Stand-in for the Unity engine's runtime services: time, input, application, logging, yield
// instructions, JSON and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        internal static float fixedAccumulator;
        internal static bool inFixedStep;
        static float frameDelta, unscaledFrameDelta;
        public static float time { get; private set; }
        /// <summary>
        /// Grows only by the steps the host passes to Advance, not by the wall clock as in Unity,
        /// and timeScale does not affect it.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>The frame step times timeScale; the fixed step inside FixedUpdate.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => unscaledFrameDelta;

        internal static void Advance(float dt)
        {
            frameDelta = dt * timeScale;
            unscaledFrameDelta = dt;
            time += frameDelta;
            realtimeSinceStartup += dt;
        }
        internal static void Reset()
        {
            timeScale = 1f; fixedAccumulator = 0; time = realtimeSinceStartup = 0;
            frameDelta = unscaledFrameDelta = 0; inFixedStep = false;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    /// <summary>Held buttons, keys and axes are set by the host; Down and Up hold for the one frame of the change.</summary>
    public static class Input
    {
        internal static readonly HashSet<object> buttonsNow = new HashSet<object>(), keysNow = new HashSet<object>();
        static readonly HashSet<object> buttonsPrev = new HashSet<object>(), keysPrev = new HashSet<object>();
        static readonly HashSet<object> buttonsFrame = new HashSet<object>(), keysFrame = new HashSet<object>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool reset, resetNext;

        internal static void Set(HashSet<object> set, object id, bool held)
        {
            if (held) set.Add(id); else set.Remove(id);
        }
        internal static void BeginFrame()
        {
            buttonsPrev.Clear(); buttonsPrev.UnionWith(buttonsFrame);
            keysPrev.Clear(); keysPrev.UnionWith(keysFrame);
            buttonsFrame.Clear(); buttonsFrame.UnionWith(buttonsNow);
            keysFrame.Clear(); keysFrame.UnionWith(keysNow);
            reset = resetNext;
            resetNext = false;
        }
        internal static void Reset()
        {
            buttonsNow.Clear(); keysNow.Clear(); buttonsPrev.Clear(); keysPrev.Clear(); buttonsFrame.Clear(); keysFrame.Clear(); axes.Clear(); reset = resetNext = false;
        }

        public static float GetAxis(string axisName) => reset ? 0f : axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButton(string buttonName) => !reset && buttonsFrame.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => !reset && buttonsFrame.Contains(buttonName) && !buttonsPrev.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !reset && !buttonsFrame.Contains(buttonName) && buttonsPrev.Contains(buttonName);
        public static bool GetKey(KeyCode key) => !reset && keysFrame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => !reset && keysFrame.Contains(key) && !keysPrev.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !reset && !keysFrame.Contains(key) && keysPrev.Contains(key);
        /// <summary>Every axis and button reads zero for the rest of this frame and the next one.</summary>
        public static void ResetInputAxes() => reset = resetNext = true;
    }

    public enum SystemLanguage { English, French, German, Russian, Spanish, Japanese, Unknown }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "ja": return SystemLanguage.Japanese;
                    // Every language not listed here gives Unknown, though Unity names many more.
                    default: return SystemLanguage.Unknown;
                }
            }
        }
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        /// <summary>Stand-in only: set false to keep the log quiet.</summary>
        public static bool printLogs = true;
        public static void Log(object message) { if (printLogs) Console.WriteLine(message); }
        public static void LogError(object message) { if (printLogs) Console.WriteLine(message); }
        /// <summary>
        /// Does nothing, unlike Unity, which pauses the editor.
        /// </summary>
        public static void Break() { }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class QualitySettings
    {
        public static int vSyncCount, pixelLightCount;
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json with IncludeFields fills only public fields and properties. A private
        /// field marked SerializeField therefore stays unset, unlike Unity's JsonUtility, which
        /// fills that field and ignores properties.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
