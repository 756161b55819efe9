/*
 * Carries a format name and binary parts; Data starts as an empty list, not null.
 */
using System.Collections.Generic;

namespace PRINETOR.Print.Core.Models
{
    public class PrnDownloadResult
    {
        public string Format { get; set; }
        public List<byte[]> Data { get; set; } = new List<byte[]>();
    }
}
