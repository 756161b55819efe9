/*
 * Runs the agent as a tray-only Windows Forms application context. The constructor loads settings,
 * builds the notify icon with its Open, Check for updates and Exit menu, and creates a HostManager
 * bound to that icon; the SignalR connection starts only when the agent is registered. The WPF
 * main window is created on demand from the tray icon, the menu or a MessageWindow message. When
 * it closes, its reference is set to null so the next request rebuilds it with a fresh view model.
 * AutoUpdater.NET is configured once and checked at startup and on request. The Exit menu,
 * view-model shutdown and updater exit paths call ExitThread, which runs ExitThreadCore.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PRINETOR.Print.Core;
using PRINETOR.Print.MutexManager;
using PRINETOR.Print.PrintAgentWPF.ViewModel;
using PRINETOR.Print.Core.Helpers;
using System.Security.Policy;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.Forms.MessageBox;

namespace PRINETOR.Print.PrintAgent
{
    public class CustomApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Replaced wholesale by RestartHostManager; the open window's view model is stored on
        /// whichever instance is current.
        /// </summary>
        private HostManager hostManager;
        /// <summary>
        /// Kept for the lifetime of the context so a second launch can ask this instance to show
        /// its window; its handle is destroyed in Dispose.
        /// </summary>
        private MessageWindow messageWindow;
        private static readonly string IconFileName = "app.ico";
        private static readonly string DefaultTooltip = "Print Agent";
        /// <summary>
        /// Null whenever no main window is open; ShowMainForm uses that to choose between building
        /// a window and reactivating one.
        /// </summary>
        private Window mainWindow;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        public CustomApplicationContext(bool startedOnSystemStartup = false)
        {
            // Settings must be loaded first, because HostManager.IsRegistered reads them and the
            // icon fallback path uses Settings.AppFolder.
            Settings.Init();
            Settings.InitSimpleMode();

            // The notify icon has to exist before HostManager is constructed, since HostManager
            // keeps a reference to it.
            InitializeContext();
            hostManager = new HostManager(this.notifyIcon);
            messageWindow = new MessageWindow(this);
            Trace.Write($"MessageWindow created with handle: {messageWindow.Handle}. WM_SHOWFIRSTINSTANCE = {SingleInstance.WM_SHOWFIRSTINSTANCE}");

            if (hostManager.IsRegistered)
            {
                hostManager.StartSignalR();
            }

            // A boot-time launch stays in the tray; the window appears only when the user asks for
            // it.
            if (!startedOnSystemStartup)
            {
                this.ShowMainForm();
            }

            // Init + Check for updates
            InitAutoUpdater();
            // Because InitAutoUpdater sets Synchronous, this check completes before the
            // constructor returns and the message loop starts; failures are traced rather than
            // thrown.
            AutoUpdate();
        }

        /// <summary>
        /// Called after the view model's restart request has closed the window; closing runs
        /// mainWindow_Closed, which clears the view model, so ShowMainForm builds a new window and
        /// view model on the new HostManager.
        /// </summary>
        private void RestartHostManager()
        {
            this.hostManager = new HostManager(this.notifyIcon);
            if (hostManager.IsRegistered)
            {
                hostManager.StartSignalR();
            }
            this.ShowMainForm();
        }

        /// <summary>
        /// Any exception is shown to the user and traced instead of propagating, so the tray
        /// handlers and MessageWindow that call this keep working after a failed open.
        /// </summary>
        internal void ShowMainForm()
        {
            try
            {
                if (mainWindow == null)
                {
                    mainWindow = new PrintAgentWPF.MainWindow();

                    // Restart and shutdown handlers are attached only when a new view model is
                    // created, so a reused view model is not subscribed twice.
                    if (hostManager.MainViewModel == null)
                    {
                        hostManager.MainViewModel = new MainViewModel();
                        hostManager.MainViewModel.OnRestartRequested += new MainViewModel.RestartRequestHandler(() =>
                        {
                            mainWindow.Close();
                            RestartHostManager();
                        });

                        hostManager.MainViewModel.OnShutdownRequested += new MainViewModel.ShutdownRequestHandler(() =>
                        {
                            ExitApplication();
                        });

                    }

                    mainWindow.Title = $"Print Agent 2026 ({Settings.Version})";

                    // When a SignalR path is configured, it replaces the version shown in the
                    // title.
                    if (!string.IsNullOrEmpty(Settings.TargetingEnvironmentSignalRPath)) { mainWindow.Title = $"Print Agent 2026 ({Settings.TargetingEnvironmentSignalRPath})"; }

                    mainWindow.DataContext = hostManager.MainViewModel;
                    mainWindow.Closed += mainWindow_Closed;

                    // Lets a modeless WPF window receive keyboard input while running under the
                    // Windows Forms message loop.
                    ElementHost.EnableModelessKeyboardInterop(this.mainWindow);

                    mainWindow.Show();
                    // Connection errors are swallowed so they never keep the window from opening;
                    // when registered, HostManager's periodic check retries.
                    try
                    {
                        PrintConnection.Reconnect(force: false);
                    }
                    catch { }
                }
                else
                {
                    // Activate alone does not restore a minimized window, so the state is reset
                    // first.
                    if (mainWindow.WindowState == WindowState.Minimized)
                        mainWindow.WindowState = WindowState.Normal;

                    // Setting Topmost on and immediately off brings the window above others
                    // without leaving it pinned on top.
                    mainWindow.Activate();
                    mainWindow.Topmost = true;  // important
                    mainWindow.Topmost = false; // important
                    mainWindow.Focus();         // important
                }

                // Refresh printers after main window is shown (don't let this block window display)
                if (Settings.IsRegistered)
                {
                    hostManager.MainViewModel?.Printer?.RefreshPrintersFromSettings();
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Sorry an unexpected error was encountered opening the main screen. " + e.Message, "Error encountered", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Trace.Write(new Exception("Failed to launch Main Window.", e));
            }
        }

        /// <summary>
        /// Disconnects first; ExitThread then runs ExitThreadCore, whose own Disconnect runs only
        /// if the state does not read "Disconnected".
        /// </summary>
        private void ExitApplication()
        {
            PrintConnection.Disconnect();
            Application.ExitThread();
            this.ExitThread();
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        private void checkForUpdates_Click(object sender, EventArgs e)
        {
            CustomApplicationContext.AutoUpdate();
        }

        /// <summary>
        /// Static so it can run before any instance exists. Forced mode without skip or
        /// remind-later buttons means the dialog offers no way to defer an update.
        /// </summary>
        public static void InitAutoUpdater()
        {
            try
            {
                AutoUpdaterDotNET.AutoUpdater.Synchronous = true;
                AutoUpdaterDotNET.AutoUpdater.UpdateMode = AutoUpdaterDotNET.Mode.Forced;
                AutoUpdaterDotNET.AutoUpdater.ShowSkipButton = false;
                AutoUpdaterDotNET.AutoUpdater.ShowRemindLaterButton = false;
                AutoUpdaterDotNET.AutoUpdater.Icon = PrintAgent.Properties.Resources.app_icon.ToBitmap();
                AutoUpdaterDotNET.AutoUpdater.RunUpdateAsAdmin = true;
                // The installed version comes from the executable's file version. If FileVersion
                // is null or malformed, this throws, the remaining settings are skipped and the
                // failure is only traced.
                AutoUpdaterDotNET.AutoUpdater.InstalledVersion = new Version(FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion);
                AutoUpdaterDotNET.AutoUpdater.InstallationPath = new System.IO.DirectoryInfo(Application.StartupPath).FullName;
                // With this event subscribed, AutoUpdater.NET shows no dialog of its own; the
                // update form appears only from here when an update is available.
                AutoUpdaterDotNET.AutoUpdater.CheckForUpdateEvent += (AutoUpdaterDotNET.UpdateInfoEventArgs e) =>
                {
                    if (e == null) return;
                    Trace.Write($"Checked for update. Installed: {e.InstalledVersion}. " + (e.IsUpdateAvailable ? $"Available: {e.CurrentVersion}." : "App is up-to-date."));

                    if (e.IsUpdateAvailable)
                    {
                        AutoUpdaterDotNET.AutoUpdater.ShowUpdateForm(e);
                    }
                };
            }
            catch (Exception e)
            {
                Trace.Write("Failed to initialise Auto-Updater: " + e.Message);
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

        /// <summary>
        /// Any exception, including from the server call that fetches the feed URL, is traced and
        /// swallowed, so menu clicks and upgrade requests never surface an error. A blank URL skips
        /// the check.
        /// </summary>
        public static void AutoUpdate()
        {
            try
            {
                var url = new PRINETOR.Print.Core.Proxy.ServerProxy("").Get_AutoUpdatesFeedUrl();
                if (string.IsNullOrWhiteSpace(url)) return;

                System.Reflection.Assembly? assembly = null;
                // A null assembly leaves version detection to the InstalledVersion set in
                // InitAutoUpdater.
                AutoUpdaterDotNET.AutoUpdater.Start(url, assembly);
            }
            catch (Exception e)
            {
                Trace.Write(new Exception("Failed to check for updates.", e));
            }
        }

        private void notifyIcon_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                System.Reflection.MethodInfo method;

                // Use reflection to call the private ShowContextMenu method
                method = typeof(NotifyIcon).GetMethod("ShowContextMenu", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                method.Invoke(notifyIcon, null);
            }
        }

        /// <summary>
        /// Clearing both references makes the next ShowMainForm build a new window and view model.
        /// HostManager's status handler checks MainViewModel for null, so it stops updating a
        /// closed window.
        /// </summary>
        private void mainWindow_Closed(object? sender, EventArgs e)
        {
            mainWindow = null;
            hostManager.MainViewModel = null;
        }

        /// <summary>
        /// The icon is added to components so Dispose releases it. If the embedded icon resource
        /// throws, the file path is shown and the icon is loaded from AppFolder instead; a failure
        /// there propagates to the constructor.
        /// </summary>
        private void InitializeContext()
        {
            components = new System.ComponentModel.Container();

            try
            {
                notifyIcon = new System.Windows.Forms.NotifyIcon(components)
                {
                    ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(),
                    Icon = PrintAgent.Properties.Resources.app_icon,
                    Text = DefaultTooltip,
                    Visible = true
                };
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("failed to load resource.  " + Settings.AppFolder + IconFileName);
                // Settings.AppFolder is joined to the file name by plain concatenation, so it must
                // end with a path separator.
                notifyIcon = new System.Windows.Forms.NotifyIcon(components)
                {
                    ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(),
                    Icon = new System.Drawing.Icon(Settings.AppFolder + IconFileName),
                    Text = DefaultTooltip,
                    Visible = true
                };
            }
            // Double-click and the Open item share one handler, so both call ShowMainForm.
            notifyIcon.DoubleClick += new System.EventHandler(notifyIcon_DoubleClick);

            var menuItemOpen = new System.Windows.Forms.ToolStripMenuItem("Open");
            menuItemOpen.Click += new System.EventHandler(notifyIcon_DoubleClick);
            notifyIcon.ContextMenuStrip.Items.Add(menuItemOpen);

            var menuItemCheckUpdates = new System.Windows.Forms.ToolStripMenuItem("Check for updates");
            menuItemCheckUpdates.Click += new System.EventHandler(checkForUpdates_Click);
            notifyIcon.ContextMenuStrip.Items.Add(menuItemCheckUpdates);

            var menuItemExit = new System.Windows.Forms.ToolStripMenuItem("Exit");
            menuItemExit.Click += new System.EventHandler(exit_Click);
            notifyIcon.ContextMenuStrip.Items.Add(menuItemExit);

            // When the updater needs the app closed to install, this starts a fresh copy of the
            // executable and then ends this message loop.
            AutoUpdaterDotNET.AutoUpdater.ApplicationExitEvent += () =>
            {
                string tempPath = Path.Combine(new System.IO.DirectoryInfo(Application.StartupPath).FullName, "bin");
                // Moving a directory onto itself does not relocate anything, and .NET refuses it
                // with an IOException, which must not keep the new copy from starting.
                try { if (Directory.Exists(tempPath)) Directory.Move(tempPath, tempPath); } catch (IOException) { }// hack until we can be sure the old bin folder has actually been removed by the new install.

                Process.Start(System.Reflection.Assembly.GetExecutingAssembly().Location);
                Application.ExitThread();
                this.ExitThread();
            };
        }

        private void exit_Click(object sender, EventArgs e) { Application.ExitThread(); this.ExitThread(); }

        /// <summary>
        /// The tray icon is released through components only on explicit disposal, while the
        /// message window's handle is destroyed in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            messageWindow?.Dispose();
        }

        private void exitItem_Click(object sender, EventArgs e)
        {
            ExitApplication();
        }

        /// <summary>
        /// Runs on every ExitThread call for this context; closing the window here triggers
        /// mainWindow_Closed.
        /// </summary>
        protected override void ExitThreadCore()
        {
            if (mainWindow != null)
                mainWindow.Close();

            if (PrintConnection.CurrentConnectionState != "Disconnected")
                PrintConnection.Disconnect();

            // Hidden before disposal so the icon leaves the tray at once instead of lingering
            // until the mouse passes over it.
            notifyIcon.Visible = false;
            this.notifyIcon.Dispose();

            base.ExitThreadCore();
        }
    }
}
