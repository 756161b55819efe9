/*
 * Stores the label and A4 printer names, a monitored path, and the rotation, paper size and
 * orientation choices, with a new UId for each fresh instance.
 */
using System;

namespace PRINETOR.Print.Core.Models
{
    public class SimpleModeConfig
    {
        public Guid UId { get; set; } = Guid.NewGuid();
        public string LabelPrinter { get; set; }
        public string A4Printer { get; set; }
        public string MonitorPath { get; set; }
        public bool IsRotate { get; set; }
        public string PaperSize { get; set; }
        public bool IsLandscape { get; set; }
    }
}
