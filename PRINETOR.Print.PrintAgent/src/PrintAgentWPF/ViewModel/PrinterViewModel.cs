using System;
using System.Diagnostics;
using System.Threading.Tasks;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Core;
using PRINETOR.Print.Model;

namespace PRINETOR.Print.PrintAgentWPF.ViewModel
{
    /// <summary>
    /// The agent's printers as the print server configures them.
    /// </summary>
    public class PrinterViewModel
    {
        public AsyncObservableCollection<PrintAgentPrinter> Printers { get; } = new AsyncObservableCollection<PrintAgentPrinter>();

        /// <summary>
        /// Fetches the agent's config from the server in the background, then refills the list
        /// from the settings.
        /// </summary>
        public void RefreshPrintersFromSettings()
        {
            Task.Run(() =>
            {
                try
                {
                    Settings.FetchConfigFromServer();
                    Printers.Clear();
                    foreach (var printer in Settings.Agent?.Printers ?? new System.Collections.Generic.List<PrintAgentPrinter>())
                        Printers.Add(printer);
                }
                catch (Exception e)
                {
                    Trace.Write(new Exception("Failed to refresh the printers.", e));
                }
            });
        }
    }
}
