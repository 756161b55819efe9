/*
 * Sends raw bytes straight to a Windows print queue through winspool.drv. The "RAW" data type
 * passes them to the printer unchanged instead of rendering them through the driver.
 * SendBytesToPrinter runs the spooler sequence: open the printer, start a document, start a page,
 * write, then end the page, end the document and close. SendFileToPrinter and SendStringToPrinter
 * copy their data into unmanaged memory, call SendBytesToPrinter, then free that memory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;


namespace PRINETOR.Print.Core.Helpers
{
    /// <summary>
    /// https://support.microsoft.com/en-us/kb/322091
    /// </summary>
    public class RawPrinterHelper
    {
        // Structure and API declarions:  
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class DOCINFOA
        {
            /// <summary>
            /// With sequential layout, the field order must match the native DOC_INFO_1 structure.
            /// Each string is marshalled as an ANSI pointer, and a null pOutputFile sends output to
            /// the printer's port.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDataType;
        }
        #region Wind32 API Calls  

        /// <summary>
        /// ExactSpelling with explicit entry points binds to these exact exports. The ...A variants
        /// match CharSet.Ansi.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
           CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
           CallingConvention = CallingConvention.StdCall)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// The last argument is passed as 0, meaning no default settings structure.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, int pd);

        /// <summary>
        /// Level 1 tells the spooler that di is a DOC_INFO_1 structure.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
        CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);

        #endregion

        #region Properties  
        /// <summary>
        /// The calls are nested so that each End or Close call runs only if its matching Start or
        /// Open succeeded, which keeps the spooler calls balanced. The result is true only when
        /// WritePrinter itself succeeds; dwWritten is not compared with dwCount.
        /// </summary>
        public static bool SendBytesToPrinter(string szPrinterName, IntPtr pBytes, Int32 dwCount)
        {
            var dwError = Int32.MinValue;
            var dwWritten = 0;
            var hPrinter = new IntPtr(0);
            var di = new DOCINFOA();
            bool bSuccess = false; // Assume failure unless you specifically succeed.  

            // The document name is what the spooler queue shows for this job.
            di.pDocName = "LordaTor Label Document";
            di.pDataType = "RAW";

            // Open the printer.  
            if (OpenPrinter(szPrinterName, out hPrinter, 0))
            {
                // Start a document.  
                if (StartDocPrinter(hPrinter, 1, di))
                {
                    // Start a page.  
                    if (StartPagePrinter(hPrinter))
                    {
                        // Write your bytes.  
                        bSuccess = WritePrinter(hPrinter, pBytes, dwCount, out dwWritten);
                        // The page and document are ended even when the write fails, so the job is
                        // closed off.
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                ClosePrinter(hPrinter);
            }
            // If you did not succeed, GetLastError may give you a reason...
            if (!bSuccess)
            {
                // Error handling
                dwError = Marshal.GetLastWin32Error();
            }
            return bSuccess;
        }
        #endregion

        #region Helper Functions  

        /// <summary>
        /// Reads the whole file into memory and hands a copy in unmanaged memory to
        /// SendBytesToPrinter.
        /// </summary>
        public static bool SendFileToPrinter(string szPrinterName, string szFileName)
        {
            // Open the file.  
            var fs = new FileStream(szFileName, FileMode.Open, FileAccess.Read);
            // Create a BinaryReader on the file.  
            var br = new BinaryReader(fs);
            // Dim an array of bytes big enough to hold the file's contents.  
            var bytes = new byte[fs.Length];
            var pUnmanagedBytes = new IntPtr(0);
            int nLength;

            // A file longer than Int32.MaxValue bytes throws OverflowException here.
            nLength = Convert.ToInt32(fs.Length);
            // Read the contents of the file into the array.  
            bytes = br.ReadBytes(nLength);
            // Allocate some unmanaged memory for those bytes.  
            pUnmanagedBytes = Marshal.AllocCoTaskMem(nLength);
            // Copy the managed byte array into the unmanaged array.  
            Marshal.Copy(bytes, 0, pUnmanagedBytes, nLength);

            // Send the unmanaged bytes to the printer.  
            var bSuccess = SendBytesToPrinter(szPrinterName, pUnmanagedBytes, nLength);
            // Free the unmanaged memory that you allocated earlier.  
            Marshal.FreeCoTaskMem(pUnmanagedBytes);
            // The stream is closed only after the printer call returns; the BinaryReader shares
            // this stream.
            fs.Close();
            return bSuccess;
        }

        /// <summary>
        /// Converts the string to the system ANSI code page and sends it. dwCount is the character
        /// count, so the terminating null that the conversion adds is not sent.
        /// </summary>
        public static bool SendStringToPrinter(string szPrinterName, string szString)
        {
            var dwCount = szString.Length;
            var pBytes = Marshal.StringToCoTaskMemAnsi(szString);
            var bSuccess = SendBytesToPrinter(szPrinterName, pBytes, dwCount);
            // The buffer is freed after SendBytesToPrinter returns, once WritePrinter no longer
            // needs it.
            Marshal.FreeCoTaskMem(pBytes);
            return bSuccess;
        }

        #endregion
    }
}
