// Stand-in for the Unity engine (UnityEngine): Debug, Application, Screen.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // Stand-in only: raised for every message with its type ("Log", "Warning", "Error", "Exception").
        public static event Action<string, string> Logged;

        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception); }

        static void Write(string type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine("[" + type + "] " + text);
            Action<string, string> handler = Logged;
            if (handler != null) handler(type, text);
        }
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        public static string streamingAssetsPath { get { return Engine.StreamingAssetsPath; } }

        // Stand-in only setter: where PlayerPrefs keeps its file (default: a folder under the temp folder).
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "GamePersistentData");
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }
    }

    public static class Screen
    {
        // Stand-in only setters: the host may choose the screen size.
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = -2;
    }
}
