/*
 * Holds the agent's persisted settings for JSON serialization: the account, the server token and
 * agent, the proxy, and the startup and update options. The two plain passwords are marked
 * JsonIgnore, so only their Hash counterparts are written and read. The Hash getters encrypt the
 * plain value through Freight.Common.Encryption, and the setters decrypt into it; a null or empty
 * value maps to an empty password.
 */
using System;
using Newtonsoft.Json;
using PRINETOR.Freight.Model.Printing;

namespace PRINETOR.Print.Core.Models
{
    public class AppConfig
    {
        /// <summary>
        /// Defaults for a new config. Newtonsoft runs this constructor before setting properties,
        /// so each default survives only when the JSON lacks that property, and every fresh
        /// instance gets a new UId.
        /// </summary>
        public AppConfig()
        {
            UId = Guid.NewGuid();
            HasProxy = false;
            EnableAutomaticUpdates = true;
            StartWhenWindowsStartsAndMinimised = true;
        }

        public Guid UId { get; set; }
        public string Username { get; set; }

        [JsonIgnore]
        public string Password { get; set; }

        public string PasswordHash
        {
            get
            {
                // An empty password serializes as an empty string, not an encrypted empty value,
                // and the setter maps it back to empty without calling Decrypt.
                if (string.IsNullOrEmpty(this.Password))
                    return "";

                return Freight.Common.Encryption.Encrypt(Password, "ENCRYPTION_KEY_PLACEHOLDER");
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.Password = "";
                    return;
                }

                this.Password = Freight.Common.Encryption.Decrypt(value, "ENCRYPTION_KEY_PLACEHOLDER");
            }
        }

        public string AuthToken { get; set; }
        public PrintAgent Agent { get; set; }

        public bool StartWhenWindowsStartsAndMinimised { get; set; }

        public bool HasProxy { get; set; }
        public string ProxyServer { get; set; }
        public string ProxyPort { get; set; }
        public string ProxyUsername { get; set; }

        [JsonIgnore]
        public string ProxyPassword { get; set; }

        public string ProxyPasswordHash
        {
            get
            {
                if (string.IsNullOrEmpty(this.ProxyPassword))
                    return "";

                return Freight.Common.Encryption.Encrypt(ProxyPassword, "ENCRYPTION_KEY_PLACEHOLDER");
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.ProxyPassword = "";
                    return;
                }

                this.ProxyPassword = Freight.Common.Encryption.Decrypt(value, "ENCRYPTION_KEY_PLACEHOLDER");
            }
        }
        public string ProxyDomain { get; set; }

        public string TargetingEnvironmentSignalRPath { get; set; }

        public string TargetingEnvironmentApiPath { get; set; }

        public bool EnableAutomaticUpdates { get; set; }
    }
}
