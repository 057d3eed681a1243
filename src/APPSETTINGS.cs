using System;
using System.IO;

namespace ZENSANO
{
    public enum ConnectFlag
    {
        STATUS_DISCONNECTED,
        STATUS_CONNECTED,
        STATUS_DISCONNECTED_ERROR
    }

    /// <summary>
    /// The saved language and the log file, both plain text files in the program's folder.
    /// </summary>
    public static class APPSETTINGS
    {
        public static int lng;
        public static int prevLng;
        public static string logsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");
        public static StreamWriter logStream;
        private static string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.txt");

        /// <summary>
        /// Loads the saved language, English when none is saved yet.
        /// </summary>
        public static void init()
        {
            lng = LNG.LNG_ENG;
            if (File.Exists(settingsPath) && File.ReadAllText(settingsPath).Trim() == LNG.LNG_GER.ToString())
            {
                lng = LNG.LNG_GER;
            }
            prevLng = lng;
        }

        public static void save()
        {
            File.WriteAllText(settingsPath, lng.ToString());
        }
    }
}
