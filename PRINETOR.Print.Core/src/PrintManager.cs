/*
 * Prints the jobs the server lists as pending for this agent. Each job is matched to one of the
 * agent's printers in Settings, its items are fetched and sent to that printer as raw text or as
 * PNG, and the server is told the job completed, with a timestamp for each stage. A job that fails
 * is traced and not reported, and the run goes on to the next job.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Core.Models;
using PRINETOR.Print.Core.Proxy;
using PRINETOR.Print.Model;

namespace PRINETOR.Print.Core
{
    /// <summary>
    /// Prints what the print server has queued for this agent and reports each job completed.
    /// </summary>
    public class PrintManager
    {
        /// <summary>
        /// One run prints at a time; a run that starts meanwhile waits, then asks for what is
        /// still pending, so no job is printed twice.
        /// </summary>
        private static readonly object printing = new object();

        public void PrintQueued()
        {
            // Read before the lock, so NotifiedDt also counts the time spent waiting for an
            // earlier run.
            var notifiedDt = DateTimeOffset.Now;
            lock (printing)
            {
                var proxy = new ServerProxy(Settings.AuthToken);
                var jobs = proxy.Get_PendingPrintJobs();
                // A null list ends the run; an empty list prints nothing.
                if (jobs == null)
                    return;
                var pendingListDt = DateTimeOffset.Now;

                foreach (var job in jobs)
                {
                    var printer = Settings.Agent?.Printers?.FirstOrDefault(p => p.Id == job.PrinterId);
                    // A job for a printer that is missing from the local settings is skipped
                    // without being reported completed.
                    if (printer == null)
                    {
                        Trace.Write($"Print job {job.Id} is for printer {job.PrinterId}, which this agent does not have.");
                        continue;
                    }

                    try
                    {
                        var metrics = new PrintingJobTimeMetrics { NotifiedDt = notifiedDt, GetPendingListDt = pendingListDt, BeforeCallingJobDetailsDt = DateTimeOffset.Now };
                        var items = proxy.Get_JobDetails(job.Id, printer.LabelTypeId);
                        metrics.AfterCallingJobDetailsDt = DateTimeOffset.Now;
                        if (items == null)
                            throw new ApiException($"No details for print job {job.Id}.");
                        metrics.FileBinaryReadyDt = DateTimeOffset.Now;

                        // Items print in order; if one fails, the rest of that job is skipped, but
                        // the earlier items have already printed.
                        foreach (var item in items)
                        {
                            if (item.IsRawDocument)
                            {
                                if (!RawPrinterHelper.SendStringToPrinter(printer.PrinterPath, item.RawDocument))
                                    throw new ApiException($"The spooler did not take print job {job.Id} for {printer.PrinterPath}.");
                            }
                            else
                            {
                                using (var png = new PngPrinterHelper(printer.PrinterPath))
                                    png.Print(item.BinaryDocument);
                            }
                        }
                        metrics.AfterSendingToPrinterDt = DateTimeOffset.Now;

                        // Reached only when every item went to the printer.
                        proxy.Post_PrintCompleted(job.Id, metrics);
                    }
                    catch (Exception ex)
                    {
                        // Catching per job keeps one bad job from stopping the others.
                        Trace.Write(new Exception($"Failed to print job {job.Id} on {printer.PrinterPath}.", ex));
                    }
                }
            }
        }
    }
}
