/*
 * Calls the print server's HTTP API for the agent: authentication, agent and printer registration,
 * queue polling, job completion, logs and update checks. Requests go through one WebRequestHelper
 * built with the current token. The base path comes from the PrintServer_Api_BasePath app setting
 * unless Settings.TargetingEnvironmentApiPath overrides it. Most methods follow one pattern: on a
 * success status they deserialize the JSON body, otherwise they throw inside their own try, so a
 * network or HTTP failure is traced and turned into false or null. ValidateUser is the only call
 * that replaces the client's token and saves it to Settings.
 */
using Newtonsoft.Json;
using PRINETOR.Freight.Model;
using PRINETOR.Freight.Model.App;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Core.Models;
using PRINETOR.Print.Model;
using PRINETOR.Print.Core.Helpers;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;

namespace PRINETOR.Print.Core.Proxy
{
    public class ServerProxy
    {
        /// <summary>
        /// Replaced by ValidateUser after an accepted login, so later calls on the same instance
        /// carry the new token.
        /// </summary>
        private WebRequestHelper webClient;
        private string basepath = "";

        public ServerProxy(string token)
        {
            webClient = new WebRequestHelper(token);
            // An override in Settings wins over the app setting; either way basepath ends in
            // /api/, so ApiPath entries join without a leading slash.
            basepath = ConfigurationManager.AppSettings["PrintServer_Api_BasePath"] + "/api/";

            if (!string.IsNullOrEmpty(Settings.TargetingEnvironmentApiPath))
            {
                basepath = Settings.TargetingEnvironmentApiPath + "/api/";
            }
        }

        #region ------ Configuration

        /// <summary>
        /// hostpath must end with a slash, since it is joined directly to
        /// api/printserverconfig/ping; any exception, such as an unreachable host, counts as
        /// offline.
        /// </summary>
        public bool CheckHostOnline(string hostpath)
        {
            try
            {
                return webClient.GetRequest(hostpath + ApiPath.Ping).IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Makes no request: returns the PrintServer_BasePath app setting, or
        /// Settings.TargetingEnvironmentSignalRPath when that is set.
        /// </summary>
        public string FindAvailableSignalRHost()
        {
            string hub = ConfigurationManager.AppSettings["PrintServer_BasePath"];

            if (!string.IsNullOrEmpty(Settings.TargetingEnvironmentSignalRPath))
            {
                hub = Settings.TargetingEnvironmentSignalRPath;
            }

            return hub;
        }

        /// <summary>
        /// The request also carries Settings.UId and MachineName. Any success status returns the
        /// server's IsAuthenticated and Message, even when the login was refused. Only an accepted
        /// login swaps the token into webClient, stores the token, the agent and a non-blank
        /// username in Settings, and saves them. A failure status becomes an exception holding the
        /// status and body, returned as (false, its message).
        /// </summary>
        public ( bool isAuthenticated, string message) ValidateUser(string user, string pass, string passphrase)
        {
            Response result = null;

            try
            {
                AuthenticateRequest request = new AuthenticateRequest() { Username = user, Password = pass, Passphrase = passphrase, UId=Settings.UId, MachineName=Settings.MachineName};
                result = webClient.Post(basepath + ApiPath.Authenticate, JsonConvert.SerializeObject(request));
                if (result.IsSuccessStatusCode)
                {
                    var authenticateResult = JsonConvert.DeserializeObject<AuthenticateResponse>(result.Result);
                    if (authenticateResult.IsAuthenticated)
                    {
                        webClient = new WebRequestHelper(authenticateResult.Token);
                        Settings.AuthToken = authenticateResult.Token;
                        Settings.Agent = authenticateResult.Agent;
                        if (!string.IsNullOrWhiteSpace(authenticateResult.Username))
                        {
                            Settings.UserName = authenticateResult.Username;
                        }
                        Settings.SaveChanges();
                    }

                    return (authenticateResult.IsAuthenticated, authenticateResult.Message);
                }

                throw new ApiException(result.StatusCode.ToString() + result.Result);
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Returns null on most failures, but rethrows when the failure text contains
        /// "unauthorized" or "403" in any letter case, so a rejected token reaches the caller as an
        /// exception instead of null.
        /// </summary>
        public PrintAgent Get_AgentConfig()
        {
            try
            {
                Response result = webClient.GetRequest(basepath+ ApiPath.AgentConfig);
                if (result.IsSuccessStatusCode)
                {
                    var agent = JsonConvert.DeserializeObject<PrintAgent>(result.Result);
                    return agent;
                }

                // The status and body go into the message, which is the text the catch block
                // searches.
                throw new System.Net.WebException(result.StatusCode.ToString() + " " + result.Result);
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                if (ex.Message.ToLowerInvariant().Contains("unauthorized") ||
                    ex.Message.ToLowerInvariant().Contains("403"))
                {
                    throw ex;
                }
                return null;
            }
        }

        /// <summary>
        /// Posts the agent as JSON; returns true only on a success status and false on any failure,
        /// after tracing it.
        /// </summary>
        internal bool Update_Agent(PrintAgent printAgent)
        {
            try
            {
                Response result = webClient.Post(basepath + ApiPath.SaveAgent, JsonConvert.SerializeObject(printAgent));
                if (result.IsSuccessStatusCode == true)
                {
                    return true;
                }
                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Posts the printer as JSON to SavePrinter; returns true on a success status and false on
        /// any traced failure.
        /// </summary>
        public bool Post_AddPrinter(PrintAgentPrinter printAgentPrinter)
        {
            try
            {
                Response result = webClient.Post(basepath + ApiPath.SavePrinter, JsonConvert.SerializeObject(printAgentPrinter));
                if (result.IsSuccessStatusCode == true)
                {
                    return true;
                }
                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Posts the printer to DeletePrinter with the same true-or-false contract.
        /// </summary>
        public bool Post_RemovePrinter(PrintAgentPrinter delete)
        {
            try
            {
                Response result = webClient.Post(basepath + ApiPath.DeletePrinter, JsonConvert.SerializeObject(delete));
                if (result.IsSuccessStatusCode == true)
                {
                    return true;
                }
                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return false;
            }
        }

        #endregion

        #region ------ Print Jobs

        /// <summary>
        /// Returns the site contacts from the body; null covers every failure and is distinct from
        /// an empty list sent by the server.
        /// </summary>
        public System.Collections.Generic.List<Contact> Get_UserSites()
        {
            try
            {
                Response result = webClient.GetRequest(basepath + ApiPath.Sites);
                if (result.IsSuccessStatusCode)
                {
                    var sites = JsonConvert.DeserializeObject<System.Collections.Generic.List<Contact>>(result.Result);
                    return sites;
                }

                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Polls the queue; returns null on failure, so callers must check for null before
        /// iterating.
        /// </summary>
        public System.Collections.Generic.List<PrintQueue> Get_PendingPrintJobs()
        {
            try
            {
                Response result = webClient.GetRequest(basepath + ApiPath.PendingPrintJobs);
                if (result.IsSuccessStatusCode)
                {
                    var list = JsonConvert.DeserializeObject<System.Collections.Generic.List<PrintQueue>>(result.Result);
                    return list;
                }

                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return null;
            }
        }

        public System.Collections.Generic.List<PrintQueueSummary> Get_PendingPrintJobsView()
        {
            try
            {
                Response result = webClient.GetRequest(basepath + ApiPath.PendingPrintJobsView);
                if (result.IsSuccessStatusCode)
                {
                    var list = JsonConvert.DeserializeObject<System.Collections.Generic.List<PrintQueueSummary>>(result.Result);
                    return list;
                }

                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the same request and deserializes the same type as Get_PendingPrintJobsView.
        /// </summary>
        public System.Collections.Generic.List<PrintQueueSummary> Get_PendingPrintJobsView2()
        {
            try
            {
                Response result = webClient.GetRequest(basepath + ApiPath.PendingPrintJobsView);
                if (result.IsSuccessStatusCode)
                {
                    var list = JsonConvert.DeserializeObject<System.Collections.Generic.List<PrintQueueSummary>>(result.Result);
                    return list;
                }

                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Fills id and labelTypeId into the path template; returns null on any failure.
        /// </summary>
        public System.Collections.Generic.List<PrintItem> Get_JobDetails(int id, int labelTypeId)
        {
            try
            {
                Response result = webClient.GetRequest(string.Format(basepath + ApiPath.PrintJobDetails, id, labelTypeId));
                if (result.IsSuccessStatusCode)
                {
                    var job = JsonConvert.DeserializeObject<System.Collections.Generic.List<PrintItem>>(result.Result);
                    return job;
                }

                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Stamps CompletedDt once, before the first attempt, so every retry reports the same
        /// completion time. Makes up to 11 attempts, sleeping 5 seconds on the calling thread
        /// between them. After the 10th retry fails it returns false, having slept 50 seconds in
        /// all.
        /// </summary>
        internal bool Post_PrintCompleted(int id, PrintingJobTimeMetrics timeMetrics)
        {
            int retrycount = 0;
            timeMetrics.CompletedDt = DateTimeOffset.Now;

            while (true)
            {
                try
                {
                    Response result = webClient.Post(string.Format(basepath + ApiPath.PrintJobCompleted, id), JsonConvert.SerializeObject(timeMetrics));
                    if (result.IsSuccessStatusCode == true)
                    {
                        return true;
                    }
                    throw new ApiException(result.StatusCode.ToString());
                }
                catch (Exception ex)
                {
                    Trace.Write(ex);
                    if (retrycount < 10)
                    {
                        System.Threading.Thread.Sleep(1000*5);
                        retrycount++;
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }


        #endregion

        #region ------ Log Files

        /// <summary>
        /// Reads the whole file into memory and posts a one-entry map from its file name to its
        /// bytes, which Newtonsoft writes as base64. A missing or unreadable file is caught like a
        /// server failure and gives false.
        /// </summary>
        public bool Post_LogFile(string filename)
        {
            try
            {
                var fileData = new System.Collections.Generic.Dictionary<string, byte[]>();


                var fileInfo = new System.IO.FileInfo(filename);
                fileData.Add(fileInfo.Name, System.IO.File.ReadAllBytes(fileInfo.FullName));

                Response result = webClient.Post(basepath + ApiPath.SendLogFiles, JsonConvert.SerializeObject(fileData));
                if (result.IsSuccessStatusCode == true)
                {
                    return true;

                }
                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return false;
            }
        }

        #endregion

        internal bool Post_DeregisterAgent()
        {
            try
            {
                // Posts a null body and returns true only on a success status.
                Response result = webClient.Post(basepath + ApiPath.DeregisterAgent, null);
                if (result.IsSuccessStatusCode == true)
                {
                    return true;
                }
                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike the other calls, a failure here is not passed to Trace; it only yields false.
        /// </summary>
        internal bool Post_LogTrace(string message, string agent)
        {
            try
            {
                var logmessage = new LogMessage();
                logmessage.Message = message;
                logmessage.Agent = agent;

                Response result = webClient.Post(basepath + ApiPath.PrintAgentLog, JsonConvert.SerializeObject(logmessage));
                if (result.IsSuccessStatusCode == true)
                {
                    return true;
                }
                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception)
            {
                return false;
            }
        }


        public bool Post_SaveAutomaticUpdateSetting(bool enabled)
        {
            try
            {
                // The flag goes in the query string as True or False, from bool's ToString, with a
                // null body.
                Response result = webClient.Post(basepath + ApiPath.SendAutomaticUpdate+ $"?state={enabled}", null);
                if (result.IsSuccessStatusCode == true)
                {
                    return true;
                }
                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// Falls back to the AutoUpdaterFeedUrl app setting on a failure status or an exception. A
        /// success body is read as a JSON string, so it must be quoted, and a body of null returns
        /// null rather than the default.
        /// </summary>
        public string Get_AutoUpdatesFeedUrl()
        {
            var defaultFeedUrl = ConfigurationManager.AppSettings["AutoUpdaterFeedUrl"];

            try
            {
                Response result = webClient.GetRequest(basepath + ApiPath.AutoUpdateFeed + $"?uid={Settings.UId}");
                if (result.IsSuccessStatusCode)
                {
                    var value = JsonConvert.DeserializeObject<string>(result.Result);
                    return value;
                }

                return defaultFeedUrl;
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return defaultFeedUrl;
            }
        }

        public UpdateInfo Get_VersionInfo()
        {
            try
            {
                // The format applies to the ApiPath entry before basepath is prefixed, so only the
                // ts placeholder is filled.
                Response result = webClient.GetRequest(basepath + string.Format(ApiPath.CurrentVersion, DateTime.Now.Ticks));
                if (result.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<UpdateInfo>(result.Result);
                }

                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Uses url as given, without basepath, and returns the response's File bytes, or null on
        /// any failure.
        /// </summary>
        public byte[] DownloadFile(string url)
        {
            try
            {
                Response result = webClient.GetRequest(url);
                if (result.IsSuccessStatusCode)
                {
                    return result.File;
                }

                throw new ApiException(result.StatusCode.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Sends the names of the printers PrinterHelper reports; the response status is ignored,
        /// so only an exception is traced.
        /// </summary>
        public void PostLocalPrinters()
        {
            try
            {
                var printerNames = Helpers.PrinterHelper.GetAvailablePrinters().Select(a=> a.PrinterName).ToList();
                webClient.Post(basepath + ApiPath.UploadLocalPrinters, JsonConvert.SerializeObject(printerNames));
            }
            catch (Exception ex)
            {
                Trace.Write("Failed to post local printers");
                Trace.Write(ex);
            }
        }
    }
}
