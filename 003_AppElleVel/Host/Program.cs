using System;
using System.IO;
using App_ElleVel.Helpers;
using FormsHost;
using Xamarin.Forms;

namespace App_ElleVel.Host
{
    /// <summary>
    /// The app's head on this machine, what MainActivity is on a phone: starts the platform,
    /// registers the app's platform implementations, creates the App and hands it to the phone.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Start().RunConsole(Console.In, Console.Out);
        }

        public static Screen Start()
        {
            Phone.Start();
            DependencyService.Register<IAppVersionHelper, AppVersionHelper>();
            DependencyService.Register<IDbPathHelper, DbPathHelper>();
            App.DeviceDensity = 3;
            App.DeviceWidth = 360;
            App.DeviceHeight = 640;
            return Phone.Run(() => new App());
        }
    }

    public class AppVersionHelper : IAppVersionHelper
    {
        public string GetVersionNumber() => typeof(AppVersionHelper).Assembly.GetName().Version.ToString(3);

        public int GetAndroidVersion() => 29;
    }

    /// <summary>
    /// Saved documents and the local database live in a documents folder under the phone's storage.
    /// </summary>
    public class DbPathHelper : IDbPathHelper
    {
        static string Documents => Directory.CreateDirectory(Path.Combine(Phone.Home, "Documents")).FullName;

        public string GetDbPath() => Path.Combine(Documents, App.APPSYNCDBNAME);

        public void DeleteSyncDb() => File.Delete(GetDbPath());

        public string SaveMyDocPath(string fileName, byte[] bytes)
        {
            var path = Path.Combine(Documents, fileName);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        public void FreeMyDocPath()
        {
            foreach (var file in Directory.GetFiles(Documents))
                File.Delete(file);
        }
    }
}
