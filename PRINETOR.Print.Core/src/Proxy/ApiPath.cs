/*
 * Lists the print server's endpoint paths relative to a base. ServerProxy joins them to its base
 * path, which already ends in /api/, and fills {0} and {1} through string.Format.
 */
namespace PRINETOR.Print.Core.Proxy
{
    public class ApiPath
    {
        /// <summary>
        /// Ping alone carries an api/ prefix; CheckHostOnline joins it to a bare host path, not to
        /// the API base.
        /// </summary>
        public static string Ping = "api/printserverconfig/ping";
        public static string Authenticate = "printserverconfig/authenticate";
        public static string AgentConfig = "printserverconfig/agentconfig";
        public static string SaveAgent = "printserverconfig/saveagent";
        public static string Sites = "printserverconfig/sites";
        public static string SavePrinter = "printserverconfig/saveprinter";
        public static string DeletePrinter = "printserverconfig/deleteprinter";
        public static string DeregisterAgent = "printserverconfig/deregisteragent";
        public static string UploadLocalPrinters = "printserverconfig/UploadLocalPrinters";
        public static string PendingPrintJobs = "printserverqueueservice/pendingprintjobs";
        public static string PendingPrintJobsView = "printserverqueueservice/pendingprintjobsview";
        public static string PrintJobDetails = "printserverqueueservice/jobdetails?id={0}&labeltypeid={1}";
        public static string PrintJobCompleted = "printserverqueueservice/jobcompleted?id={0}";
        public static string SendLogFiles = "printserverconfig/logfile";
        /// <summary>
        /// Get_VersionInfo fills ts with DateTime.Now.Ticks, giving each request a distinct URL.
        /// </summary>
        public static string CurrentVersion = "printserverconfig/currentversion?ts={0}";
        public static string CurrentVersion2 = "printserverconfig/currentversionlist?v={0}";
        public static string PrintAgentLog = "printserverconfig/log";
        public static string SendAutomaticUpdate = "printserverconfig/sendautomaticupdate";
        public static string AutoUpdateFeed = "printserverconfig/AutoUpdateFeed";
    }
}
