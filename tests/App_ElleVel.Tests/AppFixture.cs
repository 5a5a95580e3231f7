using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using App_ElleVel.Host;
using FormsHost;
using Xamarin.Auth;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App_ElleVel.Tests
{
    /// <summary>
    /// Starts the app the way the start command does: a fresh stand-in server (seed data) and the
    /// Host's own start code, with the phone's storage in a folder of its own.
    /// </summary>
    public static class AppFixture
    {
        static readonly string Root = FindRoot();
        static readonly string Home = Path.Combine(Path.GetTempPath(), "ellevel-tests-" + Environment.ProcessId);
        static Process _server;
        public static readonly HttpClient Web = new HttpClient();

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "ElleVel.sln"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>Restarts the server on its seed, forgets what the phone kept and starts the app; with a user, as if that user had signed in before.</summary>
        public static Screen Start(string user = null, string password = null)
        {
            Environment.SetEnvironmentVariable("ELLEVEL_HOME", Home);
            if (Directory.Exists(Home)) Directory.Delete(Home, true);
            RestartServer();
            if (user != null)
            {
                var account = new Account { Username = user };
                account.Properties.Add("Password", password);
                AccountStore.Create().Save(account, "ElleVel");
            }
            return Restart();
        }

        /// <summary>Starts the app again on the same server and storage, as a phone does after the app was closed: the app's static flags start over as in a new process.</summary>
        public static Screen Restart()
        {
            foreach (var flag in typeof(App).GetProperties(BindingFlags.Public | BindingFlags.Static))
                if (flag.PropertyType == typeof(bool)) flag.SetValue(null, false);
            return Program.Start();
        }

        /// <summary>The server goes away, as when the phone is offline: each request then fails to connect.</summary>
        public static void StopServer()
        {
            if (_server != null && !_server.HasExited) { _server.Kill(); _server.WaitForExit(); }
        }

        static ServiceStack.JsonServiceClient _online;

        /// <summary>The phone loses the network for the web service: the app's requests fail to connect until Online(), which brings back its client and session.</summary>
        public static void Offline()
        {
            _online = App.ServiceManager.Client;
            App.ServiceManager.Client = new ServiceStack.JsonServiceClient("https://localhost:9/");
        }

        public static void Online() => App.ServiceManager.Client = _online;

        static void RestartServer()
        {
            StopServer();
            var info = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs/Server/bin/Debug/net10.0/Server.dll"))
            { RedirectStandardOutput = true, UseShellExecute = false };
            _server = Process.Start(info);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (!_server.HasExited) _server.Kill(); };
            string line;
            while ((line = _server.StandardOutput.ReadLine()) != null && !line.Contains("listening")) { }
            new Thread(() => { while (_server.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
        }
    }
}
