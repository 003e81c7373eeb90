// Stand-in for Unity's engine: Application, network reachability, QualitySettings, Screen and the
// Debug log.
using System;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        /// <summary>Folder of saved data; set by Engine.Reset.</summary>
        public static string persistentDataPath { get; internal set; } = "";

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            // Set by Engine.Offline here, unlike Unity, which reports the device's real
            // connection.
            get { return Engine.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        /// <summary>Prints the address instead of opening it.</summary>
        public static void OpenURL(string _url)
        {
            Console.Out.WriteLine("[OpenURL] " + _url);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed values here, unlike Unity, which gives the current screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    /// <summary>Writes to standard error while Debug.unityLogger.logEnabled.</summary>
    public static class Debug
    {
        static readonly Logger logger = new Logger();

        public static ILogger unityLogger
        {
            get { return logger; }
        }

        static void Write(string _prefix, object _message)
        {
            if (logger.logEnabled) Console.Error.WriteLine(_prefix + (_message == null ? "Null" : _message.ToString()));
        }

        public static void Log(object _message) { Write("", _message); }
        public static void LogError(object _message) { Write("[Error] ", _message); }
    }
}
