/*
 * Lists the items to print, each flagged as a label or not, with a copy count and its content as a
 * URL or raw bytes; PrintList starts empty.
 */
using System.Collections.Generic;

namespace PRINETOR.Print.Core.Models
{
    public class PrnPrintFile
    {
        public List<Item> PrintList { get; set; } = new List<Item>();

        public class Item
        {
            public bool IsLabel { get; set; }
            public int Copies { get; set; }
            public string Url { get; set; }
            public byte [] BinaryContent { get; set; }
        }
    }
}
