/*
 * Runs PrintConnection against StubServer. It checks the states raised through Reconnect and
 * Disconnect, that each pushed server message raises its own event, and that Reconnect copes with
 * an address where no server listens. PrintConnection's events are static, so every handler added
 * is removed in a finally block; otherwise later tests would still record into these lists. The
 * "server" collection shares one StubServer process across these classes.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Core.Models;
using PRINETOR.Print.Model;
using Xunit;

namespace AgentTests
{
    [Collection("server")]
    public class PrintConnectionTests
    {
        [Fact]
        public void Connect_RaisesStatesUpToConnected_AndDisconnectLeavesDisconnected()
        {
            // A fresh registration gives this test its own agent Id and token for the connection
            // to use.
            StubServer.RegisterNewAgent();
            var states = new List<ConnectionStateEnum>();
            StatusChangingHandler record = (oldState, newState) => states.Add(newState);
            PrintConnection.StatusChanging += record;
            try
            {
                PrintConnection.Reconnect(force: true);
                Assert.Equal("Connected", PrintConnection.CurrentConnectionState);
                // Only the last two recorded states are compared, because a forced reconnect may
                // raise other states before Connecting.
                Assert.Equal(new[] { ConnectionStateEnum.Connecting, ConnectionStateEnum.Connected }, states.GetRange(states.Count - 2, 2).ToArray());
                // The server's agent list is indexed by Id - 1. A non-null ConnectionId shows the
                // server recorded this agent's connection.
                Assert.NotNull((string)StubServer.State()["Agents"][Settings.Agent.Id - 1]["ConnectionId"]);

                // Already connected: nothing happens.
                states.Clear();
                // With force false and the connection already up, Reconnect must raise no state
                // change at all.
                PrintConnection.Reconnect(force: false);
                Assert.Empty(states);

                PrintConnection.Disconnect();
                Assert.Equal("Disconnected", PrintConnection.CurrentConnectionState);
                Assert.Equal(ConnectionStateEnum.Disconnected, states[states.Count - 1]);
            }
            finally
            {
                PrintConnection.StatusChanging -= record;
            }
        }

        [Fact]
        public void EachServerMessage_RaisesItsOwnEvent()
        {
            StubServer.RegisterNewAgent();
            var raised = new List<string>();
            // The handlers may run on the connection's own thread, so the list is locked both
            // where it is written and where the wait reads its count.
            PrintRequestHandler print = () => { lock (raised) raised.Add("PrintRequest"); };
            ShutdownRequestHandler shutdown = () => { lock (raised) raised.Add("ShutdownRequest"); };
            RestartRequestHandler restart = () => { lock (raised) raised.Add("RestartRequest"); };
            UpgradeRequestHandler upgrade = () => { lock (raised) raised.Add("UpgradeRequest"); };
            UploadLocalPrintersRequestHandler upload = () => { lock (raised) raised.Add("UploadLocalPrintersRequest"); };
            SyncAgentConfigRequestHandler sync = () => { lock (raised) raised.Add("SyncAgentConfigRequest"); };
            PrintConnection.PrintRequestReceived += print;
            PrintConnection.ShutdownRequestReceived += shutdown;
            PrintConnection.RestartRequestReceived += restart;
            PrintConnection.UpgradeRequestReceived += upgrade;
            PrintConnection.UploadLocalPrintersRequestReceived += upload;
            PrintConnection.SyncAgentConfigRequestReceived += sync;
            try
            {
                PrintConnection.Reconnect(force: true);
                foreach (var message in new[] { "PrintRequest", "ShutdownRequest", "RestartRequest", "UpgradeRequest", "UploadLocalPrintersRequest", "SyncAgentConfigRequest" })
                {
                    StubServer.Push(message);
                    // Each push must produce exactly one event within WaitFor's timeout, and that
                    // event must be the matching one. The message name is the failure text, so a
                    // failed run shows which message went unanswered.
                    Assert.True(StubServer.WaitFor(() => { lock (raised) return raised.Count == 1; }), message);
                    Assert.Equal(message, raised[0]);
                    raised.Clear();
                }
            }
            finally
            {
                PrintConnection.PrintRequestReceived -= print;
                PrintConnection.ShutdownRequestReceived -= shutdown;
                PrintConnection.RestartRequestReceived -= restart;
                PrintConnection.UpgradeRequestReceived -= upgrade;
                PrintConnection.UploadLocalPrintersRequestReceived -= upload;
                PrintConnection.SyncAgentConfigRequestReceived -= sync;
                // Disconnecting here leaves the static connection down for whichever test runs
                // next.
                PrintConnection.Disconnect();
            }
        }

        [Fact]
        public void Reconnect_WithNoServerThere_ReturnsAndStaysDisconnected()
        {
            StubServer.RegisterNewAgent();
            // The saved config is rewritten to point the hub at port 9 on loopback, and Init
            // reloads it. The next test's RegisterNewAgent deletes this config again.
            var config = JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(FileHelper.ConfigFilePath));
            config.TargetingEnvironmentSignalRPath = "http://127.0.0.1:9/";
            File.WriteAllText(FileHelper.ConfigFilePath, JsonConvert.SerializeObject(config));
            Settings.Init();

            // Reconnect has to return rather than hang or throw, and the state stays Disconnected.
            PrintConnection.Reconnect(force: true);
            Assert.Equal("Disconnected", PrintConnection.CurrentConnectionState);
        }
    }
}
