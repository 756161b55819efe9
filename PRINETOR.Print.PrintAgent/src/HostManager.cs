/*
 * Drives the agent's background work while it is registered. The constructor starts three
 * repeating timers: a connection check every 90 seconds, a fallback job poll every 30 seconds and
 * a config refresh every 15 minutes. StartSignalR wires PrintConnection's push events to printing,
 * shutdown, restart, upgrade, printer upload and config sync. State changes are mirrored into the
 * MainViewModel that CustomApplicationContext attaches while its window is open, and re-raised as
 * a boolean StatusChanging event.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Model;
using PRINETOR.Print.Core.Proxy;
using PRINETOR.Print.PrintAgentWPF.ViewModel;
using System.ComponentModel;
using System.Timers;

namespace PRINETOR.Print.PrintAgent
{
    public class HostManager
    {
        private readonly NotifyIcon notifyIcon;
        /// <summary>
        /// Static, so it is shared by every HostManager, including ones created by a restart;
        /// MinValue means no fallback tick has run yet.
        /// </summary>
        private static DateTime LastFallbackPrintTriggered = DateTime.MinValue;

        /// <summary>
        /// Timers start only when Settings report the agent as registered; otherwise this instance
        /// does no polling.
        /// </summary>
        public HostManager(NotifyIcon notifyIcon)
        {
            this.notifyIcon = notifyIcon;

            if (IsRegistered)
            {
                // Each BackgroundWorker only creates and enables a System.Timers.Timer and then
                // finishes. The Elapsed handlers run on thread-pool threads, concurrently with the
                // UI thread.
                BackgroundWorker checkConnection = new BackgroundWorker();
                checkConnection.DoWork += new DoWorkEventHandler(checkConnection_DoWork);
                checkConnection.RunWorkerAsync();

                // Fallback polling in the event that we miss the SignalR event trigger
                BackgroundWorker fallbackJobActivator = new BackgroundWorker();
                fallbackJobActivator.DoWork += new DoWorkEventHandler(fallbackJobActivator_DoWork);
                fallbackJobActivator.RunWorkerAsync();

                // Refresh local config from server on a fifteen minute basis
                BackgroundWorker refreshConfigFromServer = new BackgroundWorker();
                refreshConfigFromServer.DoWork += new DoWorkEventHandler(refreshConfigFromServer_DoWork);
                refreshConfigFromServer.RunWorkerAsync();
            }
        }

        private void fallbackJobActivator_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler(CheckForNewJobsEvent);
            timer.Interval = 30000; //poll every 30 seconds
            timer.Enabled = true;
        }

        private void refreshConfigFromServer_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler(RefreshConfigEvent);
            timer.Interval = 900000; //poll every 900 seconds (15 mins)
            timer.Enabled = true;
        }

        private void RefreshConfigEvent(object source, ElapsedEventArgs e)
        {
            Settings.FetchConfigFromServer();
        }

        /// <summary>
        /// The first tick only records the time. While disconnected, every tick triggers a print
        /// check. While connected, a check runs only after FallBackLoopSecs. With 120 and a steady
        /// connection: the 30 s tick sets the timestamp, the 60/90/120 s ticks see 30/60/90 s
        /// elapsed and do nothing, and the 150 s tick fires and resets it.
        /// </summary>
        private void CheckForNewJobsEvent(Object source, ElapsedEventArgs e)
        {
            if (LastFallbackPrintTriggered == DateTime.MinValue)
                LastFallbackPrintTriggered = DateTime.UtcNow;

            // The state is compared as text, so any value other than exactly "Connected" is
            // treated as offline.
            if (PrintConnection.CurrentConnectionState != "Connected" ||
                DateTime.UtcNow.Subtract(LastFallbackPrintTriggered).TotalSeconds >= Settings.Agent.FallBackLoopSecs) 
            {
                LastFallbackPrintTriggered = DateTime.UtcNow;
                PrintConnection.OnPrintRequestReceived();
            }
        }

        private void checkConnection_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Timers.Timer timer = new System.Timers.Timer();
            timer.Elapsed += new ElapsedEventHandler(OnCheckConnectionTimerEvent);
            timer.Interval = 90000; // Poll every 90 seconds
            timer.Enabled = true;
        }

        /// <summary>
        /// Called on a timer to check whether we have lost connection, reconnecting via PrintConnection.Reconnect().
        /// </summary>
        private void OnCheckConnectionTimerEvent(Object source, ElapsedEventArgs e)
        {
            PrintConnection.Reconnect(force: false);
        }

        public MainViewModel MainViewModel { get; set; }

        public bool IsRegistered
        {
            get { return Settings.IsRegistered; }
        }

        /// <summary>
        /// If the connect attempt throws, none of the subscriptions below are made and the failure
        /// is only traced.
        /// </summary>
        internal void StartSignalR()
        {
            try
            {
                PrintConnection.Reconnect(force: false);
                PrintConnection.StatusChanging += new PRINETOR.Print.Core.StatusChangingHandler(_printConnection_StatusChanging);
                PrintConnection.PrintRequestReceived += new PrintRequestHandler(_printConnection_PrintRequestReceived);
                PrintConnection.ShutdownRequestReceived += PrintConnection_ShutdownRequestReceived;
                PrintConnection.RestartRequestReceived += PrintConnection_RestartRequestReceived;
                PrintConnection.UpgradeRequestReceived += PrintConnection_UpgradeRequestReceived;
                PrintConnection.UploadLocalPrintersRequestReceived += PrintConnection_UploadLocalPrintersReceived;
                PrintConnection.SyncAgentConfigRequestReceived += PrintConnection_SyncAgentConfigRequestReceived;
            }
            catch (Exception e)
            {
                Trace.Write(new Exception("Failed to start PrintConnect.Connect()", e));
            }
        }

        /// <summary>
        /// Ends the process with code 0 right after disconnecting, without going through the
        /// application context's exit path.
        /// </summary>
        private void PrintConnection_ShutdownRequestReceived()
        {
            PrintConnection.Disconnect();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Launches a new process from the current executable before tearing this one down,
        /// finishing with Environment.Exit(0).
        /// </summary>
        private void PrintConnection_RestartRequestReceived()
        {
            Process.Start(Process.GetCurrentProcess().MainModule.FileName);
            PrintConnection.Disconnect();
            System.Windows.Forms.Application.ExitThread();
            Application.Exit();
            System.Environment.Exit(0);
        }

        /// <summary>
        /// Runs the same server-feed update check as the tray's Check for updates item.
        /// </summary>
        private void PrintConnection_UpgradeRequestReceived()
        {
            CustomApplicationContext.AutoUpdate();
        }

        private void PrintConnection_UploadLocalPrintersReceived()
        {
            // Uses the stored auth token; exceptions from the upload are not caught here.
            new ServerProxy(Settings.AuthToken).PostLocalPrinters();
        }

        private void PrintConnection_SyncAgentConfigRequestReceived()
        {
            MainViewModel?.Printer?.RefreshPrintersFromSettings();
        }

        private void _printConnection_PrintRequestReceived()
        {
            try
            {
                var manager = new PrintManager();
                manager.PrintQueued();
            }
            catch (Exception e)
            {
                Trace.Write(new Exception("Error encountered printing PrintManager.PrintQueued()", e));
            }
        }

        /// <summary>
        /// May run off the UI thread. The view model is null while the main window is closed, so
        /// only the event and the settings reload run then.
        /// </summary>
        private void _printConnection_StatusChanging(ConnectionStateEnum oldState, ConnectionStateEnum newState)
        {
            try
            {
                if (MainViewModel != null)
                {
                    MainViewModel.ConnectionState = newState.ToString();
                    if (MainViewModel.Site != null)
                        MainViewModel.Site.ReconnectVisible = newState != ConnectionStateEnum.Connected;
                   
                }

                // Settings are reloaded from the config file only when the new state is Connected.
                if (newState == ConnectionStateEnum.Connected)
                {
                    OnStatusChanging(true);
                    Settings.Init(); // Re-apply settings from config file.
                }
                else
                    OnStatusChanging(false);


                Console.WriteLine("STATE CHANGE FROM {0} TO {1}", oldState, newState);
            }
            catch (Exception e)
            {
                Trace.Write(new Exception("PrintConnection state changed StatusChanging().", e));
            }
        }

        /// <summary>
        /// Subscribers get true only for Connected and false for every other new state.
        /// </summary>
        public event StatusChangingHandler? StatusChanging;
        public delegate void StatusChangingHandler(bool isOnline);
        private void OnStatusChanging(bool isOnline)
        {
            if (StatusChanging != null)
            {
                StatusChanging(isOnline);
            }
        }


        public event RestartRequestHandler OnRestartRequested;
        public delegate void RestartRequestHandler();
        private void RestartRequested()
        {
            if (OnRestartRequested != null)
            {
                OnRestartRequested();
            }
        }
    }
}
