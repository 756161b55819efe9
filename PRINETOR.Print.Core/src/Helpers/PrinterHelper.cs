/*
 * Lists the printers installed on this machine as PrinterStatus entries sorted by name. If
 * enumeration throws, it traces the error and returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;

namespace PRINETOR.Print.Core.Helpers
{
    public class PrinterHelper
    {
        public class PrinterStatus
        {
            public string PrinterName { get; set; }
            /// <summary>
            /// GetAvailablePrinters always sets this to true; no printer status is queried.
            /// </summary>
            public bool IsOnline { get; set; } // true = online, false = offline
        }
        public static List<PrinterStatus> GetAvailablePrinters()
        {
            try
            {
                var printers = new List<PrinterStatus>();
                var installedPrinters = PrinterSettings.InstalledPrinters;
                // Iterate over the installed printers and add them to the list
                foreach (string printerName in installedPrinters)
                {
                    printers.Add(new PrinterStatus { PrinterName = printerName, IsOnline = true });
                }

                // OrderBy on strings uses the default culture-sensitive comparison.
                return printers.OrderBy(p => p.PrinterName).ToList();
            }
            catch (Exception ex)
            {
                Trace.Write(new Exception("Failed to retrieve printers", ex));
                return new List<PrinterStatus>();
            }
        }
    }
}
