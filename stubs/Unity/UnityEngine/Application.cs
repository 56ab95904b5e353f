// Stand-in for UnityEngine's Application and RuntimePlatform (Unity cannot be had here).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        Android,
        LinuxPlayer
    }

    public static class Application
    {
        public static string lastOpenedURL;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Elysium");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Nothing is opened here: the URL is only stored in lastOpenedURL and printed, while Unity
        /// hands it to the system.
        /// </summary>
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Player.Print("OpenURL " + url);
        }
    }
}
