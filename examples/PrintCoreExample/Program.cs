using System;
using System.Diagnostics;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Proxy;

namespace PRINETOR.Print.Core.Example
{
    /// <summary>
    /// Signs in as a print agent, keeps the live link to the print server and prints each job it
    /// queues for this agent, until Enter.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: PrintCoreExample.exe USERNAME PASSWORD PASSPHRASE");
                return 2;
            }
            Trace.Listeners.Add(new ConsoleTraceListener());

            Settings.Init();
            var (isAuthenticated, message) = new ServerProxy("").ValidateUser(args[0], args[1], args[2]);
            Console.WriteLine(message);
            if (!isAuthenticated)
                return 1;
            Console.WriteLine($"Agent {Settings.Agent.Id}, token {Settings.AuthToken}");

            PrintConnection.StatusChanging += (oldState, newState) => Console.WriteLine($"{oldState} -> {newState}");
            PrintConnection.PrintRequestReceived += () =>
            {
                // The agent's printers may have changed on the server since it signed in.
                Settings.FetchConfigFromServer();
                new PrintManager().PrintQueued();
                Console.WriteLine("Printed what was queued.");
            };
            PrintConnection.Reconnect(force: true);

            Console.WriteLine("Waiting for print requests; Enter stops.");
            Console.ReadLine();
            PrintConnection.Disconnect();
            return 0;
        }
    }
}
