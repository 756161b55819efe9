/*
 * Integration tests that drive the tray agent's HostManager and MainViewModel against StubServer,
 * a stub of the print server. Each host test registers a new agent, links a view model and opens
 * the connection, then checks printing, connection state, server requests or registration. Tests
 * that start a host end in Stop, so that their PrintConnection handlers do not reach later tests
 * in the "server" collection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Core.Proxy;
using PRINETOR.Print.PrintAgent;
using PRINETOR.Print.PrintAgentWPF.ViewModel;
using Xunit;

namespace AgentTests
{
    /// <summary>
    /// The tray agent's HostManager and view models, joined as CustomApplicationContext joins them
    /// (its WPF window cannot load under Mono).
    /// </summary>
    [Collection("server")]
    public class TrayAgentTests
    {
        /// <summary>A registered agent's HostManager with its window's view model, linked up.</summary>
        static HostManager StartRegisteredHost()
        {
            StubServer.RegisterNewAgent();
            // The view model is set before StartSignalR, so the connection events raised
            // afterwards have a window model to update.
            var host = new HostManager(null) { MainViewModel = new MainViewModel() };
            host.StartSignalR();
            return host;
        }

        /// <summary>
        /// HostManager never unsubscribes from PrintConnection's static events; this does, so that
        /// no later test sees its handlers (its shutdown handler would end the test process).
        /// </summary>
        static void Stop()
        {
            PrintConnection.Disconnect();
            // Each static non-public field of a delegate type is treated as a static event's
            // subscriber list, and each such list is filtered.
            foreach (var field in typeof(PrintConnection).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                var handlers = (Delegate)field.GetValue(null);
                // A field with no subscribers holds null; the empty array then makes the loop do
                // nothing. Handlers whose target is not a HostManager are kept.
                foreach (var handler in handlers?.GetInvocationList() ?? new Delegate[0])
                    if (handler.Target is HostManager)
                        handlers = Delegate.Remove(handlers, handler);
                // The filtered list is written back. If every handler was removed, Delegate.Remove
                // has returned null, so the field becomes null.
                field.SetValue(null, handlers);
            }
        }

        [Fact]
        public void RegisteredHost_PrintsWhatTheServerQueues()
        {
            var spool = PrintManagerTests.NewSpoolFolder();
            var host = StartRegisteredHost();
            try
            {
                // The printer's PrinterPath, "Zebra-Tray", becomes the file name the job is
                // spooled to (checked below).
                Assert.True(new ServerProxy(Settings.AuthToken).Post_AddPrinter(new PrintAgentPrinter { Name = "Zebra", PrinterPath = "Zebra-Tray" }));
                // Re-reads the agent's config so the new printer and its server-assigned Id
                // appear. Single throws unless exactly one printer is configured.
                Settings.FetchConfigFromServer();
                var job = StubServer.Queue(Settings.Agent.Printers.Single().Id, text: "^XA^FDTray^FS^XZ");

                // Polls the stub until the job's PrintedDT is no longer null, i.e. the host has
                // reported it printed.
                Assert.True(StubServer.WaitFor(() => StubServer.Job((int)job["Id"])["PrintedDT"].Type != JTokenType.Null));
                Assert.Equal("^XA^FDTray^FS^XZ", File.ReadAllText(Path.Combine(spool, "Zebra-Tray")));
            }
            finally
            {
                Stop();
            }
        }

        [Fact]
        public void ConnectionStateChanges_ReachTheWindow()
        {
            var host = StartRegisteredHost();
            try
            {
                // StartSignalR connects before it listens, so the window hears the next change.
                PrintConnection.Disconnect();
                Assert.Equal("Disconnected", host.MainViewModel.ConnectionState);
                Assert.True(host.MainViewModel.Site.ReconnectVisible);

                host.MainViewModel.Site.Reconnect();
                Assert.Equal("Connected", host.MainViewModel.ConnectionState);
                Assert.False(host.MainViewModel.Site.ReconnectVisible);
            }
            finally
            {
                Stop();
            }
        }

        [Fact]
        public void ServerRequests_UploadLocalPrinters_AndSyncTheAgentsPrinters()
        {
            var host = StartRegisteredHost();
            try
            {
                StubServer.Push("UploadLocalPrintersRequest");
                // The stub's Agents array is indexed by Id - 1, so agent Id 1 is at position 0.
                Assert.True(StubServer.WaitFor(() => StubServer.State()["Agents"][Settings.Agent.Id - 1]["LocalPrinters"].Type == JTokenType.Array));
                Assert.Contains("PDF", StubServer.State()["Agents"][Settings.Agent.Id - 1]["LocalPrinters"].Values<string>());

                Assert.True(new ServerProxy(Settings.AuthToken).Post_AddPrinter(new PrintAgentPrinter { Name = "Added on the server", PrinterPath = "PDF" }));
                // A printer added on the server does not appear in the window until the server
                // pushes a sync request.
                Assert.Empty(host.MainViewModel.Printer.Printers);
                StubServer.Push("SyncAgentConfigRequest");
                Assert.True(StubServer.WaitFor(() => host.MainViewModel.Printer.Printers.Any(p => p.Name == "Added on the server")));
            }
            finally
            {
                Stop();
            }
        }

        [Fact]
        public void Registration_SavesTheTokenAndRestarts_OrShowsTheServersMessage()
        {
            // Deleting the config file makes Settings.Init start from an unregistered state.
            File.Delete(FileHelper.ConfigFilePath);
            Settings.Init();
            var viewModel = new MainViewModel { Username = "dispatch" };
            var restarts = 0;
            viewModel.OnRestartRequested += () => restarts++;

            // A wrong password leaves the agent unregistered. It shows the server's message and
            // requests no restart.
            viewModel.Register("wrong password", "blue harbour");
            Assert.Equal("The username, password or passphrase is not correct.", viewModel.Message);
            Assert.Equal(0, restarts);
            Assert.False(Settings.IsRegistered);

            viewModel.Register("label-maker", "blue harbour");
            Assert.Equal(1, restarts);
            // Init reloads from disk, so IsRegistered and AuthToken now reflect what Register
            // wrote to the config file.
            Settings.Init();
            Assert.True(Settings.IsRegistered);
            Assert.Equal(Settings.AuthToken, (string)JObject.Parse(File.ReadAllText(FileHelper.ConfigFilePath))["AuthToken"]);
        }
    }
}
