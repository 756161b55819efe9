/*
 * Defines display strings for four paper sizes, one of them a 100 × 175 mm thermal label.
 */
namespace PRINETOR.Print.Core.Models
{
    public static class PrnPaperSizes
    {
        public const string Thermal = "Thermal Label (100 X 175 mm)";
        public const string A4 = "A4";
        public const string A5_Portrait = "A5 (Portrait)";
        public const string A5_Landscape = "A5 (Landscape)";
    }
}
