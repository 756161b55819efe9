/*
 * Resolves where the agent keeps its data and builds the two config file paths inside that folder.
 * The DataFolder app setting wins when present; otherwise it is a Print Agent folder under the
 * user's local application data.
 */
using System;
using System.IO;
using System.Configuration;

namespace PRINETOR.Print.Core.Helpers
{
    public  class FileHelper
    {
        public static string DataFolder
        {
            get
            {
                string customFolderName = "Print Agent";
                if (ConfigurationManager.AppSettings["DataFolder"] != null)
                {
                    // FullName turns a relative setting into an absolute path against the current
                    // directory; the folder itself is not created here.
                    return new DirectoryInfo(ConfigurationManager.AppSettings["DataFolder"]).FullName;
                }
                else
                {
                    return new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + $"\\{customFolderName}").FullName;
                }
            }
        }

        public static string ConfigFilePath
        {
            get
            {
                return DataFolder + @"\appconfig.txt";
            }
        }

        public static string SimpleModeConfigFilePath
        {
            get
            {
                return DataFolder + @"\appconfig-simple.txt";
            }
        }
    }
}
