// Stand-in for the host app's config class (Java): com.mj.govrpro.unity.UnityConfig, values from settings
using System;
using System.IO;
using UnityEngine;
using StandIns;

namespace com.mj.govrpro.unity
{
    /// <summary>
    /// Answers each configuration query with Settings.Get on one key and a local default.
    /// </summary>
    public static class UnityConfig
    {
        public static string getPlatform()
        {
            return Settings.Get("PLATFORM", "android");
        }

        public static string getVersion()
        {
            return Settings.Get("VERSION", Application.version);
        }

        public static string getDevice()
        {
            return Settings.Get("DEVICE", Environment.MachineName);
        }

        public static string getUUid()
        {
            return Settings.Get("UUID", File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName);
        }

        public static string getHmasha1Key()
        {
            return Settings.Get("HMAC_KEY", "superplayer");
        }

        // The report logger on this machine.
        public static string getReportUrl()
        {
            return Settings.Get("REPORT_URL", "http://127.0.0.1:" + ReportLogger.Port + "/logger");
        }
    }
}
