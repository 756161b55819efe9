/*
 * Drives ServerProxy's public calls against StubServer and checks their effect on the server's
 * state. It covers sites, adding and removing printers, listing pending jobs, uploading a log
 * file, the automatic-update flag, the update feed URL and version, and downloading the installer.
 * It ends with a token the server does not know, for which Get_UserSites returns null.
 */
using System;
using System.IO;
using System.Linq;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Proxy;
using Xunit;

namespace AgentTests
{
    [Collection("server")]
    public class ServerProxyTests
    {
        [Fact]
        public void PublicCalls_ReadAndChangeTheServersState()
        {
            StubServer.RegisterNewAgent();
            var proxy = new ServerProxy(Settings.AuthToken);
            var agentId = Settings.Agent.Id;

            Assert.Equal("Main Warehouse", proxy.Get_UserSites().Single().Name);

            Assert.True(proxy.Post_AddPrinter(new PrintAgentPrinter { Name = "Front", PrinterPath = "PDF" }));
            Assert.True(proxy.Post_AddPrinter(new PrintAgentPrinter { Name = "Back", PrinterPath = "PDF" }));
            // Removal takes the printer as read back from the config, so it carries the Id the
            // server assigned.
            var back = proxy.Get_AgentConfig().Printers.Single(p => p.Name == "Back");
            Assert.True(proxy.Post_RemovePrinter(back));
            var front = proxy.Get_AgentConfig().Printers.Single();
            Assert.Equal("Front", front.Name);

            StubServer.Queue(front.Id, text: "^XA^XZ");
            Assert.Equal("Front", proxy.Get_PendingPrintJobsView().Single().PrinterName);

            var log = Path.Combine(Path.GetTempPath(), "TraceLog-proxy-test.txt");
            File.WriteAllText(log, "trace line");
            Assert.True(proxy.Post_LogFile(log));
            File.Delete(log);
            Assert.True(proxy.Post_SaveAutomaticUpdateSetting(true));
            var state = StubServer.State();
            Assert.Contains(state["LogFiles"], f => (int)f["AgentId"] == agentId && (string)f["Text"] == "trace line");
            // Agents in the server state are indexed by Id - 1.
            Assert.True((bool)state["Agents"][agentId - 1]["AutomaticUpdateEnabled"]);

            Assert.Equal(StubServer.BaseUrl + "/stub/feed.xml", new ServerProxy("").Get_AutoUpdatesFeedUrl());
            var update = new ServerProxy("").Get_VersionInfo();
            Assert.Equal(Version.Parse((string)state["Settings"]["CurrentVersion"]), Version.Parse(update.Version));
            // The downloaded bytes must equal the installer.bin file the server serves from its
            // own folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(StubServer.RepoRoot, "stubs", "PrintServer", "installer.bin")), proxy.DownloadFile(update.InstallerPath));

            // An unknown token is refused.
            Assert.Null(new ServerProxy("unknown").Get_UserSites());
        }
    }
}
