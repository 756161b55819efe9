/*
 * Checks that the launcher, run under Mono from a temp folder holding a copy of its build output,
 * starts the agent in the highest-versioned subfolder. Two versioned subfolders each get a shell
 * script named like the agent. Each script appends the path it was started from to a file, and the
 * test reads that path back.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AgentTests
{
    public class LauncherTests
    {
        [Fact]
        public void Launcher_StartsTheNewestInstalledAgent()
        {
            var folder = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(Path.Combine(StubServer.RepoRoot, "PELDERIX.PrintAgent", "bin", "Debug", "net48")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));

            // Each installed agent is a script that notes where it was started from.
            var started = Path.Combine(folder, "started.txt");
            foreach (var version in new[] { "bx1.0.0.9", "bx1.0.1.0" })
            {
                var program = Path.Combine(folder, version, "PrintAgentApp.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(program));
                File.WriteAllText(program, $"#!/bin/sh\necho \"$0\" >> '{started}'\n");
                Process.Start("chmod", $"+x \"{program}\"").WaitForExit();
            }

            var launcher = new ProcessStartInfo("mono", "PrintAgent.exe") { WorkingDirectory = folder, UseShellExecute = false };
            launcher.EnvironmentVariables["MONO_IOMAP"] = "all";
            // The launcher must exit within 30 seconds. The script it starts may write its file
            // later, which is why the next step polls for the file.
            Assert.True(Process.Start(launcher).WaitForExit(30000));

            Assert.True(StubServer.WaitFor(() => File.Exists(started)));
            Assert.Equal(Path.Combine(folder, "bx1.0.1.0", "PrintAgentApp.exe"), File.ReadAllText(started).Trim());
        }
    }
}
