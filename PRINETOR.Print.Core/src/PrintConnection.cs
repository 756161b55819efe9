/*
 * Keeps one SignalR hub connection in static fields and turns the hub's named messages into the
 * static events. Reconnect stops any earlier hub, finds a host through ServerProxy, builds a
 * connection that sends the auth token in a header, wires the messages and blocks until the
 * connection starts. Every state change goes through SetState.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using PRINETOR.Print.Core.Proxy;
using PRINETOR.Print.Model;

namespace PRINETOR.Print.Core
{
    /// <summary>
    /// The agent's live link to the print server's hub. The server's messages raise the events
    /// below, off the hub's own thread, so a handler may print, disconnect or exit.
    /// </summary>
    public static class PrintConnection
    {
        /// <summary>
        /// Serialises Reconnect and Disconnect; the hub's Closed handler calls SetState without
        /// taking it.
        /// </summary>
        private static readonly object sync = new object();
        private static HubConnection connection;
        private static ConnectionStateEnum state = ConnectionStateEnum.Disconnected;

        public static event StatusChangingHandler StatusChanging;
        public static event PrintRequestHandler PrintRequestReceived;
        public static event ShutdownRequestHandler ShutdownRequestReceived;
        public static event RestartRequestHandler RestartRequestReceived;
        public static event UpgradeRequestHandler UpgradeRequestReceived;
        public static event UploadLocalPrintersRequestHandler UploadLocalPrintersRequestReceived;
        public static event SyncAgentConfigRequestHandler SyncAgentConfigRequestReceived;

        public static string CurrentConnectionState => state.ToString();

        /// <summary>
        /// Connects to the hub when forced or when not connected. A failure is traced and leaves
        /// the state Disconnected; nothing is thrown.
        /// </summary>
        public static void Reconnect(bool force)
        {
            lock (sync)
            {
                // Without force, a Connected link is kept; with force, even a working link is torn
                // down and a new one is built.
                if (!force && state == ConnectionStateEnum.Connected)
                    return;

                try
                {
                    // Stop clears connection before the old hub closes, so that hub's Closed
                    // handler no longer finds it current and leaves the new state alone.
                    Stop();
                    SetState(ConnectionStateEnum.Connecting);

                    var token = Settings.AuthToken ?? "";
                    var hubUrl = new ServerProxy(token).FindAvailableSignalRHost().TrimEnd('/') + "/printhub";
                    var hub = new HubConnectionBuilder()
                        .WithUrl(hubUrl, options => options.Headers.Add("X-PRINETOR-Auth", token))
                        .Build();

                    // Handlers go through Raise, so a slow print or a handler that disconnects
                    // does not hold up the hub's receive loop.
                    hub.On("PrintRequest", () => Raise(() => OnPrintRequestReceived()));
                    hub.On("ShutdownRequest", () => Raise(() => ShutdownRequestReceived?.Invoke()));
                    hub.On("RestartRequest", () => Raise(() => RestartRequestReceived?.Invoke()));
                    hub.On("UpgradeRequest", () => Raise(() => UpgradeRequestReceived?.Invoke()));
                    hub.On("UploadLocalPrintersRequest", () => Raise(() => UploadLocalPrintersRequestReceived?.Invoke()));
                    hub.On("SyncAgentConfigRequest", () => Raise(() => SyncAgentConfigRequestReceived?.Invoke()));
                    hub.Closed += error =>
                    {
                        if (error != null)
                            Trace.Write(error);
                        // Only the current hub may mark the link Disconnected; a replaced hub that
                        // closes later changes nothing.
                        if (hub == connection)
                            SetState(ConnectionStateEnum.Disconnected);
                        return Task.CompletedTask;
                    };

                    // Set before StartAsync so the Closed check above treats this hub as current.
                    connection = hub;
                    // Blocks the caller, with the lock held, until the handshake ends; a failure
                    // goes to the catch.
                    hub.StartAsync().GetAwaiter().GetResult();
                    SetState(ConnectionStateEnum.Connected);
                }
                catch (Exception ex)
                {
                    Trace.Write(new Exception("Failed to connect to the print server", ex));
                    connection = null;
                    SetState(ConnectionStateEnum.Disconnected);
                }
            }
        }

        public static void Disconnect()
        {
            lock (sync)
            {
                Stop();
                SetState(ConnectionStateEnum.Disconnected);
            }
        }

        /// <summary>
        /// Public, so other code can raise the print event; its handlers then run on the caller's
        /// thread, not through Raise.
        /// </summary>
        public static void OnPrintRequestReceived()
        {
            PrintRequestReceived?.Invoke();
        }

        /// <summary>
        /// Errors are traced, not thrown, so a hub that fails to stop does not keep Reconnect from
        /// building the next one.
        /// </summary>
        private static void Stop()
        {
            var hub = connection;
            connection = null;
            if (hub == null)
                return;

            try
            {
                hub.StopAsync().GetAwaiter().GetResult();
                hub.DisposeAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
            }
        }

        /// <summary>
        /// Runs the handler on the thread pool and traces any exception it throws.
        /// </summary>
        private static void Raise(Action handler)
        {
            Task.Run(() =>
            {
                try
                {
                    handler();
                }
                catch (Exception ex)
                {
                    Trace.Write(ex);
                }
            });
        }

        private static void SetState(ConnectionStateEnum newState)
        {
            var oldState = state;
            // No event when nothing changes: Disconnect while already Disconnected raises nothing,
            // while Reconnect from Disconnected raises (Disconnected, Connecting) and then
            // (Connecting, Connected).
            if (oldState == newState)
                return;

            state = newState;
            StatusChanging?.Invoke(oldState, newState);
        }
    }
}
