// Stand-in for Microsoft.AppCenter (+ .Analytics, .Crashes) as App.xaml.cs starts it: sends nothing.
using System;

namespace Microsoft.AppCenter
{
    public enum LogLevel
    {
        Verbose
    }

    public static class AppCenter
    {
        public static LogLevel LogLevel { get; set; }

        /// <summary>Telemetry stays on this machine: nothing is started or sent.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
