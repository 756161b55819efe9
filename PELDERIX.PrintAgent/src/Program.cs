/*
 * Launches the print agent app. It starts PrintAgentApp.exe from the last bx* folder by name
 * beside the launcher. If there is none, and /silent was not passed, it asks the server for its
 * latest version and may start an installer instead. Only when neither starts anything does it
 * make sure PrintAgentApp.exe.config exists and start PrintAgentApp.exe from its own folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using PRINETOR.Print.Core;
using PRINETOR.Freight.Model;
using System.Diagnostics;
using System.Linq;
using PRINETOR.Print.Core.Helpers;


namespace PELDERIX.PrintAgent
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            
            string latestVersionPath = ResolveLatestVersion();

            if (!string.IsNullOrEmpty(latestVersionPath))
            {
                Process.Start(latestVersionPath);
                return;
            }
            
            // The first command-line argument is the executable's path, and "/silent" matches only
            // exactly, case included. A true result means an installer was started, so the old app
            // is not launched.
            if (Environment.GetCommandLineArgs() != null && !Environment.GetCommandLineArgs().Contains("/silent") && CheckForUpdates())
                return;

            try
            {
                // The copy is made only when missing, so later edits to PrintAgentApp.exe.config
                // are kept.
                if (!File.Exists(CurrentFolder + "\\PrintAgentApp.exe.config"))
                {
                    File.Copy(CurrentFolder + "\\PrintAgent.exe.config", CurrentFolder + "\\PrintAgentApp.exe.config", true);
                }

                string path = CurrentFolder + "\\PrintAgentApp.exe";
                Process.Start(path);
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        private static string ResolveLatestVersion()
        {
            var appFolder = Settings.AppFolder;
            DirectoryInfo dirInfo = new DirectoryInfo(appFolder);
            var installedAgents = dirInfo.GetDirectories("bx*").Select(p => p.FullName).ToList();
            // Paths are sorted as text in descending order, so of ...\bx2 and ...\bx3 the one
            // ending bx3 is taken.
            var latestPath = installedAgents.OrderByDescending(p => p).FirstOrDefault();

            // With no bx* folder, the empty result sends Main on to the update check.
            if (string.IsNullOrEmpty(latestPath))
                return string.Empty;

            return latestPath + "\\PrintAgentApp.exe";
        }

        public static string CurrentFolder
        {
            get
            {
                var location = Assembly.GetExecutingAssembly().Location;
                // C:\Agent\PrintAgent.exe gives C:\Agent, with no trailing separator, so callers
                // add "\\" themselves.
                var startFolder = location.Substring(0, location.LastIndexOf("\\"));
                var folderInfo = new DirectoryInfo(startFolder);
                return folderInfo.FullName;
            }
        }

        static bool CheckForUpdates()
        {
            try
            {
                var traceListener = new AgentTraceListener(Settings.TempFolder + "\\TraceLog-" + DateTime.Today.ToString("yyyy-MM-dd") + ".txt");
                Trace.Listeners.Add(traceListener);
                
                Trace.WriteLine("Checking for updates");
                // It returns false, so Main goes on to its normal start without an update.
                if (IsAlreadyRunning())
                {
                    Trace.WriteLine("Update check aborted as already running");
                    return false;
                }

                // Loads the saved config so that Proxy exists, with the stored token, before the
                // server is asked.
                Settings.Init();
                var versionInfo = Settings.Proxy.Get_VersionInfo();
                Trace.WriteLine("Latest releaes version: " + versionInfo.Version);
                Trace.WriteLine("Current version: " + Settings.Version);

                var latestVersion = new Version(versionInfo.Version);
                int compareVersion = latestVersion.CompareTo(Settings.AppVersion);
                if (compareVersion == 1)
                {
                    var dialogResult = MessageBox.Show("An update to the Print Agent is available. Please take a moment to apply the update.", "Update available", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    if (dialogResult == DialogResult.OK)
                    {
                        try
                        {
                            //download
                            byte[] installerBytes = Settings.Proxy.DownloadFile(versionInfo.InstallerPath);
                            // A leftover installer with the same name is deleted before the new
                            // bytes are written.
                            var path = Settings.TempFolder + "\\PrintAgent_" + versionInfo.Version + ".exe";

                            if (File.Exists(path))
                            {
                                File.Delete(path);
                            }
                            File.WriteAllBytes(path, installerBytes);

                            //execute
                            InstallNewVersion(path);
                            return true;
                        }
                        catch (Exception exp)
                        {
                            // A failed download or write is only traced, and the false result lets
                            // the current app start.
                            Trace.Write(exp);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Trace.Write(exp);
            }

            return false;
        }

        static bool IsAlreadyRunning()
        {
            var processes = Process.GetProcessesByName("PrintAgentApp");
            return processes.Length > 0;
        }

        static void InstallNewVersion(string installerPath)
        {
            try
            {
                Trace.WriteLine("Starting update process");
                var processInfo = new ProcessStartInfo(installerPath, "/verysilent /tasks:\"desktopicon\"");
                Process.Start(processInfo);
            }
            catch (Exception exp)
            {
                Trace.WriteLine("Failed installing new version of Print Agent");
                Trace.WriteLine(exp.Message);
                // The rethrow reaches the inner catch in CheckForUpdates, which returns false.
                throw;
            }
        }
    }
}
