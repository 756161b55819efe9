using System;
using System.Windows.Forms;
using System.Diagnostics;
using PRINETOR.Print.MutexManager;
using PRINETOR.Print.Core;
using System.Linq;
using PRINETOR.Print.Core.Helpers;
using System.Threading;

namespace PRINETOR.Print.PrintAgent
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // Enable TLS 1.2 and TLS 1.3
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls13;

                // One log file per day, named after the start date. A process that runs past
                // midnight keeps writing to the same file.
                Trace.Listeners.Add(new AgentTraceListener(Settings.TempFolder + "\\TraceLog-" + DateTime.Today.ToString("yyyy-MM-dd") + ".txt"));
                Trace.Write("Application Started");

                try { AgentTraceListener.PurgeOldFiles(); } catch { }

                //Don't use the mutex if we are debugging; change the runtime argument in the properties
                bool isDebugMode = args.Length > 0 && args[0] == "/debug";

                // Check for startup argument: /startup means app is starting on system boot
                bool startedOnSystemStartup = args.Any(a => string.Equals(a, "/startup", StringComparison.OrdinalIgnoreCase));

                if (!isDebugMode && !SingleInstance.Start())
                {
                    // App is already running - broadcast message to show the first instance
                    Trace.Write("Second instance detected, broadcasting message to show first instance");
                    SingleInstance.ShowFirstInstance();
                    // Give the first instance a moment to receive and process the message
                    Thread.Sleep(500);
                    return;
                }

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                try
                {
                    Application.Run(new CustomApplicationContext(startedOnSystemStartup));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.StackTrace, "Program Terminated Unexpectedly", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // This is reached only after the message loop ends, so the mutex is held for the
                // whole life of the app.
                SingleInstance.Stop();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Trace.Write(ex);
                // An error during startup relaunches the process. If the error repeats, it
                // restarts again each time.
                Application.Restart();
            }
        }
    }
}
