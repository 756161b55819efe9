/*
 * Starts the PrintServer build under dotnet as a child process, once for the whole "server" test
 * collection. It also gives tests static helpers that talk to that server over HTTP: registering
 * an agent, queuing jobs, pushing messages and reading the server's full state as JSON. xUnit
 * creates this fixture before the collection's first test and disposes it after the last, which
 * kills the process. Queue and Push send Settings.Agent.Id, so they act for whichever agent was
 * registered last.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Core.Proxy;
using Xunit;

namespace AgentTests
{
    /// <summary>
    /// Starts the stand-in print server (stubs/PrintServer, built with the solution) at the
    /// address of the tests' App.config, for the tests of the "server" collection.
    /// </summary>
    public class StubServer : IDisposable
    {
        public static readonly string BaseUrl = ConfigurationManager.AppSettings["PrintServer_Api_BasePath"];
        public static readonly string RepoRoot = FindRepoRoot();
        private static readonly HttpClient http = new HttpClient();
        private readonly Process process;

        public StubServer()
        {
            var dll = Path.Combine(RepoRoot, "stubs", "PrintServer", "bin", "Debug", "net10.0", "PrintServer.dll");
            // Standard output is redirected and read into an empty handler, so the child's output
            // is drained instead of filling the pipe.
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {BaseUrl}") { UseShellExecute = false, RedirectStandardOutput = true });
            process.OutputDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            // Polls at most 150 times, 200 ms apart, which is about 30 seconds. If the server
            // never answers, the constructor still returns and the tests fail later.
            for (var i = 0; i < 150 && !new ServerProxy("").CheckHostOnline(BaseUrl + "/"); i++)
                Thread.Sleep(200);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }

        static string FindRepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries' folder until it reaches the one holding
            // PrintAgent.sln.
            while (!File.Exists(Path.Combine(dir.FullName, "PrintAgent.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>Registers a new agent (a fresh config, so a fresh UId) as the program does.</summary>
        public static void RegisterNewAgent()
        {
            File.Delete(FileHelper.ConfigFilePath);
            Settings.Init();
            // Callers rely on Settings.Agent and Settings.AuthToken being filled once this
            // validation succeeds.
            Assert.True(new ServerProxy("").ValidateUser("dispatch", "label-maker", "blue harbour").isAuthenticated);
        }

        public static JObject Queue(int printerId, string text = null, byte[] bytes = null) =>
            JObject.Parse(Post("/stub/queue", JsonConvert.SerializeObject(new { AgentId = Settings.Agent.Id, PrinterId = printerId, Text = text, Bytes = bytes })));

        public static void Push(string message) => Post($"/stub/push/{message}?agentId={Settings.Agent.Id}", "");

        public static JObject State() => JObject.Parse(http.GetStringAsync(BaseUrl + "/stub/state").Result);

        /// <summary>
        /// Jobs in the state are indexed by id - 1.
        /// </summary>
        public static JObject Job(int id) => (JObject)State()["Jobs"][id - 1];

        static string Post(string path, string json)
        {
            // Blocks on the call. EnsureSuccessStatusCode throws on any status outside 2xx, so a
            // rejected queue or push fails the test right there.
            var response = http.PostAsync(BaseUrl + path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Waits up to ten seconds for the condition.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                // The condition is always checked at least once, then rechecked every 100 ms until
                // it holds or 10 seconds have passed.
                if (watch.Elapsed > TimeSpan.FromSeconds(10))
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }
    }

    /// <summary>
    /// Ties the "server" name used by the test classes to the shared StubServer fixture.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<StubServer>
    {
    }
}
