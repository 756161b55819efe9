/*
 * Runs PrintManager.PrintQueued against jobs queued on StubServer, then checks where the output
 * lands and what is reported back. Raw text jobs end up as a file named after the printer path,
 * inside the folder given by WINSPOOL_SPOOL_DIR. PNG jobs go to the system's PDF queue. Each test
 * first registers a new agent with a single printer, so jobs queued by earlier tests belong to
 * other agents.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Core;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Core.Proxy;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AgentTests
{
    [Collection("server")]
    public class PrintManagerTests
    {
        /// <summary>Registers a new agent with one printer and returns that printer's Id.</summary>
        static int RegisterWithPrinter(string printerPath)
        {
            StubServer.RegisterNewAgent();
            // The printer is added through the proxy and then the config is fetched again, so
            // Settings.Agent.Printers holds the Id the server assigned.
            Assert.True(new ServerProxy(Settings.AuthToken).Post_AddPrinter(new PrintAgentPrinter { Name = printerPath, PrinterPath = printerPath }));
            Settings.FetchConfigFromServer();
            return Settings.Agent.Printers.Single().Id;
        }

        public static string NewSpoolFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "spool-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The variable is set for the whole process, so each raw-printing test sets its own
            // folder before calling PrintQueued.
            Environment.SetEnvironmentVariable("WINSPOOL_SPOOL_DIR", folder);
            return folder;
        }

        /// <summary>
        /// Produces a 400x200 PNG with a black 360x160 rectangle drawn inside a 20-pixel margin.
        /// </summary>
        public static byte[] Png()
        {
            using (var bitmap = new Bitmap(400, 200))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.FillRectangle(Brushes.Black, 20, 20, 360, 160);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void RawJob_LandsInItsPrintersSpool_AndIsReportedWithItsTimeMetrics()
        {
            var spool = NewSpoolFolder();
            var printerId = RegisterWithPrinter("Zebra-Dispatch");
            var job = StubServer.Queue(printerId, text: "^XA^FDParcel 1^FS^XZ");

            new PrintManager().PrintQueued();

            Assert.Equal("^XA^FDParcel 1^FS^XZ", File.ReadAllText(Path.Combine(spool, "Zebra-Dispatch")));
            var reported = StubServer.Job((int)job["Id"]);
            Assert.NotEqual(JTokenType.Null, reported["PrintedDT"].Type);
            // A metric may be reported as a "...Str" string or as a plain field; ?? takes the
            // string form when present. The names are listed in the order of the job's steps.
            var times = new[] { "NotifiedDt", "GetPendingListDt", "BeforeCallingJobDetailsDt", "AfterCallingJobDetailsDt", "FileBinaryReadyDt", "AfterSendingToPrinterDt", "CompletedDt" }
                .Select(name => DateTimeOffset.Parse((string)reported["Metrics"][name + "Str"] ?? (string)reported["Metrics"][name])).ToList();
            Assert.True(times[0] > DateTimeOffset.Now.AddMinutes(-1));
            // The first time must be within the last minute, and comparing against the sorted list
            // requires the times to never decrease from one step to the next.
            Assert.Equal(times.OrderBy(t => t), times);
        }

        [Fact]
        public void RunsThatOverlap_PrintAJobOnce()
        {
            var spool = NewSpoolFolder();
            var printerId = RegisterWithPrinter("Zebra-Packing");
            StubServer.Queue(printerId, text: "^XA^FDParcel 2^FS^XZ");

            // Three runs start at once over the same single pending job, and the spool file must
            // end up holding its text exactly once.
            System.Threading.Tasks.Parallel.Invoke(() => new PrintManager().PrintQueued(), () => new PrintManager().PrintQueued(), () => new PrintManager().PrintQueued());

            Assert.Equal("^XA^FDParcel 2^FS^XZ", File.ReadAllText(Path.Combine(spool, "Zebra-Packing")));
        }

        [Fact]
        public void PngJob_IsPrintedOnThePdfQueue_AndReportedCompleted()
        {
            Assert.Contains("PDF", PrinterHelper.GetAvailablePrinters().Select(p => p.PrinterName));
            var printerId = RegisterWithPrinter("PDF");
            var job = StubServer.Queue(printerId, bytes: Png());
            // cups-pdf writes what the PDF queue prints to $HOME/PDF.
            var output = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            // Counts the PDFs in the output folder. The file appears after PrintQueued returns, so
            // the final check polls with WaitFor.
            int Printed() => Directory.Exists(output) ? Directory.GetFiles(output, "*.pdf").Length : 0;
            var before = Printed();

            new PrintManager().PrintQueued();

            // PrintedDT is already set when PrintQueued returns, even though the PDF may still be
            // on its way.
            Assert.NotEqual(JTokenType.Null, StubServer.Job((int)job["Id"])["PrintedDT"].Type);
            Assert.True(StubServer.WaitFor(() => Printed() == before + 1));
        }

        [Fact]
        public void JobsForAnotherPrinter_OrThatFailToPrint_StayPending()
        {
            // No spool folder: the spooler opens no printer.
            Environment.SetEnvironmentVariable("WINSPOOL_SPOOL_DIR", Path.Combine(Path.GetTempPath(), "no-such-spool"));
            var printerId = RegisterWithPrinter("No Such Queue");
            // printerId + 1000 gives a printer Id this agent does not have.
            var foreign = StubServer.Queue(printerId + 1000, text: "^XA^XZ");
            var failingRaw = StubServer.Queue(printerId, text: "^XA^XZ");
            var failingPng = StubServer.Queue(printerId, bytes: Png());

            new PrintManager().PrintQueued();

            // All three jobs must keep PrintedDT null: the foreign job is not taken, and the two
            // that failed are not reported as printed.
            foreach (var job in new[] { foreign, failingRaw, failingPng })
                Assert.Equal(JTokenType.Null, StubServer.Job((int)job["Id"])["PrintedDT"].Type);
        }
    }
}
