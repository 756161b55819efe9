/*
 * Holds the agent's settings in a static AppConfig, which Init loads from the JSON at
 * FileHelper.ConfigFilePath or creates fresh. The properties change that object in memory only,
 * and it reaches disk through SaveChanges, which FetchConfigFromServer also calls. Proxy is built
 * by Init and rebuilt by the AuthToken setter, so one of them must run before any server call.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Core.Helpers;
using PRINETOR.Print.Core.Models;
using PRINETOR.Print.Core.Proxy;

namespace PRINETOR.Print.Core
{
    /// <summary>
    /// The agent's settings: the AppConfig kept as JSON in FileHelper.ConfigFilePath, the simple-mode
    /// config beside it, and what is read from the running machine and program.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// It starts as a new AppConfig, so properties read defaults before Init. Init replaces it,
        /// which drops any unsaved changes.
        /// </summary>
        private static AppConfig config = new AppConfig();

        // The hub's handlers, the timers and the window call in from their own threads: the files
        // are read and written one caller at a time.
        private static readonly object fileLock = new object();

        public static ServerProxy Proxy { get; private set; }
        public static WebProxy WebProxy { get; private set; }
        public static SimpleModeConfig SimpleModeConfig { get; private set; }

        public static void Init()
        {
            lock (fileLock)
                config = File.Exists(FileHelper.ConfigFilePath)
                    ? JsonConvert.DeserializeObject<AppConfig>(File.ReadAllText(FileHelper.ConfigFilePath))
                    : new AppConfig();

            // It is cleared first, so a config without a proxy drops the one built by an earlier
            // Init.
            WebProxy = null;
            if (config.HasProxy)
            {
                // Server and port are joined by a colon: proxy.local and 8080 give
                // proxy.local:8080.
                WebProxy = new WebProxy(config.ProxyServer + ":" + config.ProxyPort)
                {
                    Credentials = new NetworkCredential(config.ProxyUsername, config.ProxyPassword, config.ProxyDomain)
                };
            }
            // Proxy is built even when unregistered, with whatever token is stored, which may be
            // empty or null.
            Proxy = new ServerProxy(config.AuthToken);
        }

        public static void InitSimpleMode()
        {
            lock (fileLock)
            {
                SimpleModeConfig = File.Exists(FileHelper.SimpleModeConfigFilePath)
                    ? JsonConvert.DeserializeObject<SimpleModeConfig>(File.ReadAllText(FileHelper.SimpleModeConfigFilePath))
                    : new SimpleModeConfig();
                // Writing straight back means the file exists afterwards. Save takes fileLock
                // again on the same thread, which a C# lock allows.
                Save(FileHelper.SimpleModeConfigFilePath, SimpleModeConfig);
            }
        }

        public static void SaveChanges()
        {
            Save(FileHelper.ConfigFilePath, config);
        }

        private static void Save(string path, object value)
        {
            lock (fileLock)
            {
                // Creates the data folder when it is missing, then overwrites the file with
                // indented JSON.
                Directory.CreateDirectory(FileHelper.DataFolder);
                File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
            }
        }

        public static void FetchConfigFromServer()
        {
            // Needs Proxy to be set. A null answer leaves the stored agent and the file unchanged,
            // and exceptions reach the caller.
            var agent = Proxy.Get_AgentConfig();
            if (agent != null)
            {
                Agent = agent;
                SaveChanges();
            }
        }

        public static bool IsRegistered => !string.IsNullOrEmpty(AuthToken) && Agent != null;

        /// <summary>
        /// Setting the token also points Proxy at it.
        /// </summary>
        public static string AuthToken
        {
            get => config.AuthToken;
            // Replaces Proxy at once but does not save the token; that takes SaveChanges.
            set { config.AuthToken = value; Proxy = new ServerProxy(value); }
        }

        public static PrintAgent Agent { get => config.Agent; set => config.Agent = value; }
        public static Guid UId => config.UId;
        public static string UserName { get => config.Username; set => config.Username = value; }
        public static string TargetingEnvironmentSignalRPath => config.TargetingEnvironmentSignalRPath;
        public static string TargetingEnvironmentApiPath => config.TargetingEnvironmentApiPath;

        /// <summary>
        /// The running program's folder, with a trailing separator.
        /// </summary>
        public static string AppFolder => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The user's temp folder, without a trailing separator.
        /// </summary>
        public static string TempFolder => Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

        /// <summary>
        /// GetEntryAssembly can return null, and then the version of this library's assembly is
        /// used.
        /// </summary>
        public static Version AppVersion => (Assembly.GetEntryAssembly() ?? typeof(Settings).Assembly).GetName().Version;
        public static string Version => AppVersion.ToString();

        public static string MachineName => Environment.MachineName;
        public static string OsName => Environment.OSVersion.Platform.ToString();
        public static string OsVersion => Environment.OSVersion.Version.ToString();
        public static string FrameworkVersions => Environment.Version.ToString();
    }
}
