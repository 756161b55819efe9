/*
 * Checks Settings against its files on disk. It covers Init reading a saved AppConfig, the web
 * proxy built from it, and how passwords are written back. It also covers concurrent saves and
 * loads, the simple-mode UId surviving a restart, and trace-log writing and purging. The assembly
 * attribute turns off parallel tests for the whole assembly, since every test shares static
 * Settings, the config files and process environment variables.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Core.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AgentTests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettings_ReadBackThroughInit_WithPasswordsKeptAsHashes()
        {
            // With no config file, Init leaves the agent unregistered and builds no proxy.
            File.Delete(FileHelper.ConfigFilePath);
            Settings.Init();
            Assert.False(Settings.IsRegistered);
            Assert.Null(Settings.WebProxy);

            var saved = new AppConfig
            {
                AuthToken = "token-1",
                Agent = new PrintAgent { Id = 3, AgentName = "Dispatch" },
                Password = "account-secret",
                HasProxy = true,
                ProxyServer = "http://proxy.example",
                ProxyPort = "8080",
                ProxyUsername = "proxy-user",
                ProxyPassword = "proxy-secret",
                ProxyDomain = "office"
            };
            Directory.CreateDirectory(FileHelper.DataFolder);
            // The config is written straight through JsonConvert with its passwords in clear, and
            // Init still has to read it.
            File.WriteAllText(FileHelper.ConfigFilePath, JsonConvert.SerializeObject(saved));

            Settings.Init();
            Assert.True(Settings.IsRegistered);
            Assert.Equal("token-1", Settings.AuthToken);
            Assert.Equal("Dispatch", Settings.Agent.AgentName);
            // The UId comes from the saved file. A new AppConfig already carries one, and Init
            // keeps it rather than making another.
            Assert.Equal(saved.UId, Settings.UId);
            Assert.Equal(new Uri("http://proxy.example:8080/"), Settings.WebProxy.Address);
            var credential = (NetworkCredential)Settings.WebProxy.Credentials;
            Assert.Equal(("proxy-user", "proxy-secret", "office"), (credential.UserName, credential.Password, credential.Domain));

            Settings.AuthToken = "token-2";
            Settings.SaveChanges();
            var text = File.ReadAllText(FileHelper.ConfigFilePath);
            // After SaveChanges neither secret appears in clear in the file, yet deserialising the
            // text as AppConfig restores both. The conversion therefore happens inside AppConfig's
            // own serialisation.
            Assert.DoesNotContain("account-secret", text);
            Assert.DoesNotContain("proxy-secret", text);
            var readBack = JsonConvert.DeserializeObject<AppConfig>(text);
            Assert.Equal(("token-2", "account-secret", "proxy-secret"), (readBack.AuthToken, readBack.Password, readBack.ProxyPassword));
        }

        [Fact]
        public void SettingsFiles_ReadAndWrittenFromSeveralThreadsAtOnce_RaiseNoSharingViolation()
        {
            // The hub's handlers, the timers and the window each reach the files from their own thread.
            Settings.Init();
            // Runs 400 iterations in parallel, alternating saves and loads. Any exception they
            // raise escapes Parallel.For as an AggregateException and fails the test.
            Parallel.For(0, 400, i =>
            {
                if (i % 2 == 0) Settings.SaveChanges();
                else Settings.Init();
            });
        }

        [Fact]
        public void SimpleModeConfig_KeepsItsUId_FromOneStartToTheNext()
        {
            File.Delete(FileHelper.SimpleModeConfigFilePath);
            Settings.InitSimpleMode();
            var uid = Settings.SimpleModeConfig.UId;

            Settings.InitSimpleMode();
            Assert.Equal(uid, Settings.SimpleModeConfig.UId);
        }

        [Fact]
        public void TraceLog_WritesTheDaysFile_AndPurgeRemovesOnlyOldTraceFiles()
        {
            var today = Settings.TempFolder + "\\TraceLog-" + DateTime.Today.ToString("yyyy-MM-dd") + ".txt";
            new AgentTraceListener(today).Write("agent started");
            Assert.Contains("agent started", File.ReadAllText(today));

            string Make(string name, int daysOld)
            {
                var path = Path.Combine(Settings.TempFolder, name);
                File.WriteAllText(path, "x");
                // A file's age is set through its last access time: three days old is purged, one
                // day old is kept.
                File.SetLastAccessTimeUtc(path, DateTime.UtcNow.AddDays(-daysOld));
                return path;
            }
            var old = Make("TraceLog-test-old.txt", 3);
            var recent = Make("TraceLog-test-recent.txt", 1);
            // A file whose name does not start with TraceLog must survive even though it is old.
            var other = Make("OtherLog-test-old.txt", 3);

            AgentTraceListener.PurgeOldFiles();
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));
            Assert.True(File.Exists(other));
            // Removes the files the purge is expected to have kept.
            File.Delete(recent);
            File.Delete(other);
        }
    }
}
