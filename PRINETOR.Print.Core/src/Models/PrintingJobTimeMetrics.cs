/*
 * Records when each stage of one print job happened as DateTimeOffset values, each paired with a
 * read-only string in the round-trip "O" format, which keeps the offset and seven
 * fractional-second digits. Post_PrintCompleted in ServerProxy stamps CompletedDt and serializes
 * the whole object, so both forms are sent. A stage that was never set holds
 * DateTimeOffset.MinValue.
 */
using System;

namespace PRINETOR.Print.Core.Models
{
    public class PrintingJobTimeMetrics
    {
        public DateTimeOffset NotifiedDt { get; set; }

        public string NotifiedDtStr
        {
            get
            {

                return NotifiedDt.ToString("O");
            }
        }

        public DateTimeOffset GetPendingListDt { get; set; }

        public string GetPendingListDtStr
        {
            get
            {
                return GetPendingListDt.ToString("O");
            }
        }


        public DateTimeOffset BeforeCallingJobDetailsDt { get; set; }

        /// <summary>
        /// The string names differ from their fields: this one and the next three render
        /// BeforeCallingJobDetailsDt, AfterCallingJobDetailsDt, FileBinaryReadyDt and
        /// AfterSendingToPrinterDt.
        /// </summary>
        public string GetJobDetailsStartDtStr
        {
            get
            {
                return BeforeCallingJobDetailsDt.ToString("O");
            }
        }


        public DateTimeOffset AfterCallingJobDetailsDt { get; set; }

        public string GetJobDetailsDtStr
        {
            get
            {
                return AfterCallingJobDetailsDt.ToString("O");
            }
        }

        public DateTimeOffset FileBinaryReadyDt { get; set; }

        public string FileDownloadedDtStr
        {
            get
            {
                return FileBinaryReadyDt.ToString("O");
            }
        }

        public DateTimeOffset AfterSendingToPrinterDt { get; set; }

        public string PrintedDtStr
        {
            get
            {
                return AfterSendingToPrinterDt.ToString("O");
            }
        }

        public DateTimeOffset CompletedDt { get; set; }

        public string CompletedDtStr
        {
            get
            {
                return CompletedDt.ToString("O");
            }
        }


    }
}
