// Stand-in for the Unity engine (a host that is not rebuilt): application paths, logging and the
// attributes scripts carry.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH when set, else a folder under the user's home; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "JALNERO Editor");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetTempPath(), "JALNERO Editor");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The player is a built program, not the engine's editor.</summary>
        public static bool isEditor => false;
        /// <summary>
        /// Fixed at true, whereas Unity reports false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>Set once Quit has been asked for; the player then ends.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// Only records the request; Unity's Quit ends the player process itself.
        /// </summary>
        public static void Quit() => quitRequested = true;

        /// <summary>
        /// Prints the address instead of opening it, as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);

        internal static void log(string message, LogType type)
        {
            Console.Error.WriteLine("[" + type.ToString().ToLowerInvariant() + "] " + message);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Application.log(message?.ToString(), LogType.Log);
        public static void LogWarning(object message) => Application.log(message?.ToString(), LogType.Warning);
        public static void LogError(object message) => Application.log(message?.ToString(), LogType.Error);
        /// <summary>
        /// Logs only the exception's type name and message, unlike Unity, which also logs the stack
        /// trace.
        /// </summary>
        public static void LogException(Exception e) => Application.log(e.GetType().Name + ": " + e.Message, LogType.Exception);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
