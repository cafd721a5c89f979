// Stand-in for Unity's Application, Debug and Screen: scene loading by name or index through the
// build list, quitting, the calls to the hosting web page, and log lines on the player's output.
// Written for this project from the game's calls.
using System;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        /// <summary>
        /// Unity's enum also has NotReachable and ReachableViaCarrierDataNetwork; only this value
        /// exists here.
        /// </summary>
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int loadedLevel
        {
            get { return Engine.LoadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return Engine.SceneName(Engine.LoadedLevel); }
        }

        public static int levelCount
        {
            get { return Engine.SceneCount; }
        }

        public static NetworkReachability internetReachability
        {
            // Always a local network here, whereas Unity reports the device's actual connection.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index);
        }

        public static void Quit()
        {
            Engine.RequestQuit();
        }

        public static void ExternalEval(string script)
        {
            WebHost.WebPage.Eval(script);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            WebHost.WebPage.Call(functionName, args);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Output.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Engine.Output.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Engine.Output.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Output.WriteLine("Exception: " + exception);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed at 1280 by 720 here, whereas Unity reports the real screen size.
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static int sleepTimeout = -2;
    }
}
