// Stand-in for the AutoUpdater.NET package (Autoupdater.NET.Official), which is not served here:
// only the members that the tray agent uses. It reads an update feed (<item><version/><url/></item>),
// compares the version with the installed one and raises CheckForUpdateEvent; ShowUpdateForm
// downloads the installer to the temp folder, starts it and raises ApplicationExitEvent.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public enum Mode
    {
        Forced
    }

    public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

    public delegate void ApplicationExitEventHandler();

    public class UpdateInfoEventArgs : EventArgs
    {
        public Version InstalledVersion { get; set; }
        public string CurrentVersion { get; set; }
        public string DownloadURL { get; set; }
        public bool IsUpdateAvailable { get; set; }
    }

    public static class AutoUpdater
    {
        public static bool Synchronous { get; set; }
        public static Mode UpdateMode { get; set; }
        public static bool ShowSkipButton { get; set; }
        public static bool ShowRemindLaterButton { get; set; }
        public static Bitmap Icon { get; set; }
        public static bool RunUpdateAsAdmin { get; set; }
        public static Version InstalledVersion { get; set; }
        public static string InstallationPath { get; set; }

        public static event CheckForUpdateEventHandler CheckForUpdateEvent;
        public static event ApplicationExitEventHandler ApplicationExitEvent;

        /// <summary>
        /// Checks the feed at appCast; the installed version is InstalledVersion, else the
        /// assembly's (the entry assembly's when none is given).
        /// </summary>
        public static void Start(string appCast, Assembly myAssembly = null)
        {
            if (Synchronous)
                Check(appCast, myAssembly);
            else
                Task.Run(() => Check(appCast, myAssembly));
        }

        private static void Check(string appCast, Assembly assembly)
        {
            XElement feed;
            using (var client = new WebClient())
                feed = XDocument.Parse(client.DownloadString(appCast)).Root;

            var installed = InstalledVersion ?? (assembly ?? Assembly.GetEntryAssembly()).GetName().Version;
            var current = (string)feed.Element("version");
            CheckForUpdateEvent?.Invoke(new UpdateInfoEventArgs
            {
                InstalledVersion = installed,
                CurrentVersion = current,
                DownloadURL = (string)feed.Element("url"),
                IsUpdateAvailable = new Version(current) > installed
            });
        }

        public static void ShowUpdateForm(UpdateInfoEventArgs args)
        {
            var installer = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(args.DownloadURL).LocalPath));
            using (var client = new WebClient())
                client.DownloadFile(args.DownloadURL, installer);

            Process.Start(new ProcessStartInfo(installer) { UseShellExecute = true, Verb = RunUpdateAsAdmin ? "runas" : "", WorkingDirectory = InstallationPath ?? "" });
            ApplicationExitEvent?.Invoke();
        }
    }
}
