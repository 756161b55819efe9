/*
 * Writes trace output to one file given at construction: each message is appended as a timestamped
 * block and also echoed to the console. String writes go straight to LogToFile. Object writes
 * first flatten an exception through ParseException, with the innermost exception first. Every
 * write path swallows its own exceptions, so a logging failure never reaches the code that traced.
 * PurgeOldFiles is a separate static sweep that deletes stale TraceLog-* files from
 * Settings.TempFolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PRINETOR.Print.Core.Helpers
{
    public class AgentTraceListener : System.Diagnostics.TraceListener
    {
        string path = "";

        public AgentTraceListener(string filepath)
        {
            this.path = filepath;
        }

        public override void Write(string message)
        {
            LogToFile(message);
        }

        public override void WriteLine(string message)
        {
            LogToFile(message);
        }

        public override void Write(object o)
        {
            try
            {
                if (o is Exception ex)
                {
                    LogToFile(ParseException(ex));

                }
                else
                {
                    LogToFile(o.ToString());
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Recurses into InnerException before adding this exception's own text, so the deepest
        /// cause comes first: for A wrapping B, the result is B's message and stack, then A's.
        /// </summary>
        private string ParseException(Exception e)
        {
            StringBuilder sb = new StringBuilder();
            if (e.InnerException != null)
            {
                sb.AppendLine(this.ParseException(e.InnerException));
            }
            if (!string.IsNullOrEmpty(e.Message))
            {
                sb.AppendLine(e.Message);
                sb.AppendLine();
            }
            if (!string.IsNullOrEmpty(e.StackTrace))
            {
                sb.AppendLine(e.StackTrace);
                sb.AppendLine();
            }

            return sb.ToString();
        }

        private void LogToFile(string message)
        {
            try
            {
                // Each entry is framed by dashed lines holding the local time in the short "g"
                // pattern; File.AppendAllText creates the file if it is absent and opens it afresh
                // on every call.
                string output = string.Format("--------------------------------------\n\r{0}\n\r--------------------------------------\n\r{1}\n\r", DateTime.Now.ToString("g"), message);
                File.AppendAllText(path, output);
                System.Console.WriteLine(output);
            }
            catch
            {

            }
        }

        /// <summary>
        /// The cutoff is local midnight two days before today, converted to UTC, so at any time of
        /// day this removes files last accessed between two and three days ago or earlier. A file
        /// that cannot be deleted is skipped without stopping the sweep.
        /// </summary>
        public static void PurgeOldFiles()
        {
            try
            {
                var directory = new DirectoryInfo(Settings.TempFolder);
                var files = directory.GetFiles("TraceLog-*");

                foreach (var file in files)
                {
                    // if last access is older than 2 days ago then it is old
                    if(file.LastAccessTimeUtc < DateTime.Today.AddDays(-2).ToUniversalTime())
                    {
                        try
                        {
                            file.Delete();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {

            }

        }
    }
}
