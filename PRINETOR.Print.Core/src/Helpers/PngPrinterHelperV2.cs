/*
 * Prints one or more encoded images, such as PNGs, on a named printer through a System.Drawing
 * PrintDocument. Print stores the images in Labels, resets page and calls Init to build a fresh
 * document, then starts printing. The document raises PrintPage once per sheet, and the handler
 * decodes Labels[page - 1], scales it to the paper keeping its aspect ratio, and advances page. On
 * PDF printers, or in preview on label printers, two labels share a sheet, the second 4.5 inches
 * lower. IsLabelPrinter reads printDocument1, so Print or GetPrinterDPI must run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;

namespace PRINETOR.Print.Core.Helpers
{
    public class PngPrinterHelperV2 : IDisposable
    {
        public string LabelPrinter { get; set; }

        /// <summary>
        /// One-based index of the next label to draw; shared between Print and the PrintPage
        /// handler and reset to 1 after the last sheet.
        /// </summary>
        int page = 1;
        /// <summary>
        /// Label size in inches; times 100 these give the hundredths of an inch used by PaperSize
        /// and the printing Graphics, 678 by 383.
        /// </summary>
        decimal _labelWidthInches = 6.78m;
        decimal _labelHeightInches = 3.83m;
        decimal _a4WidthInches = 11.69m;
        decimal _a4HeightInches = 8.27m;

        List<byte[]> Labels;

        /// <summary>
        /// Set only by PrintPreviewControl; while true, label printers get two labels per sheet,
        /// and the last sheet clears it.
        /// </summary>
        bool IsPreview = false;

        PrintDocument printDocument1;

        public PngPrinterHelperV2(string printer)
        {
            this.LabelPrinter = printer;
        }

        /// <summary>
        /// Replaces any current document with a new one bound to LabelPrinter and returns the
        /// horizontal resolution of its default page settings. This document gets no PrintPage
        /// handler; Print builds its own.
        /// </summary>
        public int GetPrinterDPI()
        {
            printDocument1?.Dispose();
            printDocument1 = new PrintDocument();
            printDocument1.PrinterSettings.PrinterName = this.LabelPrinter;
            return printDocument1.DefaultPageSettings.PrinterResolution.X;
        }

        public void Print(byte[] image)
        {
            this.Print(new List<byte[]> { image });
        }

        public void Print(List<byte[]> images)
        {
            try
            {
                Labels = images;
                page = 1;
                Init();
                printDocument1.Print();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// True for every paper kind other than A4, A5 and Letter, Custom included; reading it
        /// before any document exists throws NullReferenceException.
        /// </summary>
        public bool IsLabelPrinter
        {
            get
            {
                return printDocument1.DefaultPageSettings.PaperSize.Kind != PaperKind.A4 && printDocument1.DefaultPageSettings.PaperSize.Kind != PaperKind.A5 && printDocument1.DefaultPageSettings.PaperSize.Kind != PaperKind.Letter;
            }
        }

        /// <summary>
        /// Case-sensitive substring test on the printer name, so a name holding "pdf" only in lower
        /// case does not match.
        /// </summary>
        public bool IsPDFPrinter
        {
            get
            {
                return LabelPrinter.Contains("PDF");
            }
        }

        /// <summary>
        /// A printer that reports Custom paper gets a 678 by 383 hundredths paper size, with height
        /// taken from the label width and width from the label height, and is then set to
        /// landscape.
        /// </summary>
        private void Init()
        {
            printDocument1?.Dispose();
            printDocument1 = new PrintDocument();

            printDocument1.PrintPage += new PrintPageEventHandler(printDocument1_PrintPage);
            printDocument1.PrinterSettings.PrinterName = this.LabelPrinter;

            if (printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.Custom)
            {
                printDocument1.DefaultPageSettings.PaperSize = new PaperSize()
                {
                    Height = (int)(_labelWidthInches * 100),
                    Width = (int)(_labelHeightInches * 100),
                    PaperName = "LordaTor Custom"
                };

                printDocument1.DefaultPageSettings.Landscape = true;
            }
        }

        /// <summary>
        /// Zoom 0.5 applies only to A4, A5 or Letter paper with more than one label; everything
        /// else previews at full size.
        /// </summary>
        void PrintPreviewControl()
        {
            this.IsPreview = true;
            System.Windows.Forms.PrintPreviewDialog ppd = new System.Windows.Forms.PrintPreviewDialog();
            ppd.Document = printDocument1;
            ppd.Width = 900;
            ppd.Height = 600;

            ppd.ShowIcon = true;

            if ((printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.A4
                || printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.A5
                || printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.Letter)
                && Labels.Count > 1)
                ppd.PrintPreviewControl.Zoom = 0.5;
            else
                ppd.PrintPreviewControl.Zoom = 1;

            ppd.BringToFront();
            ppd.Focus();
            ppd.ShowDialog();
        }

        private void printDocument1_PrintPage(object sender, PrintPageEventArgs ev)
        {
            using (MemoryStream ms = new MemoryStream(Labels[page - 1]))
            using (System.Drawing.Image img = System.Drawing.Image.FromStream(ms))
            {
                int printerResolution = printDocument1.DefaultPageSettings.PrinterResolution.X;
                int height = printDocument1.DefaultPageSettings.PaperSize.Height;
                int width = printDocument1.DefaultPageSettings.PaperSize.Width;

                int x = 0;
                int y = 0;



                ev.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                ev.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                ev.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                ev.Graphics.CompositingQuality = CompositingQuality.HighQuality;

                // rotate the image to fit the paper

                if (width < height)
                {
                    // Portrait paper (width less than height) turns the image a quarter turn
                    // before it is measured, so the scale below uses the rotated dimensions.
                    img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }
                // calculate the dimensions of the scaled image to fit the printer page width
                int printWidth = (int)((width / 100.0) * printerResolution);
                int printHeight = (int)((height / 100.0) * printerResolution);

                // calculate the scaling factor to maintain aspect ratio
                double scaleWidth = (double)printWidth / img.Width;
                double scaleHeight = (double)printHeight / img.Height;
                double scaleFactor = Math.Min(scaleWidth, scaleHeight);
                int scaledWidth = (int)(img.Width * scaleFactor);
                int scaledHeight = (int)(img.Height * scaleFactor);



                if (IsPDFPrinter)
                {
                    // A gray outline one unit outside the 678 by 383 label area marks the label
                    // edge on PDF output.
                    ev.Graphics.DrawRectangle(Pens.Gray, new Rectangle(x - 1, y - 1,
                        (int)(_labelWidthInches * 100) + 1, (int)(_labelHeightInches * 100) + 1));
                }

                // draw the scaled image
                ev.Graphics.DrawImage(img, x, y, (int)((scaledWidth * 1.0) / printerResolution * 100), (int)(scaledHeight * 1.0 / printerResolution * 100));

                // The second label on a sheet reuses the first label's scaled size and sits 450
                // hundredths lower; page is advanced here so the check below moves past it.
                if ((IsPreview && IsLabelPrinter) || IsPDFPrinter)
                {
                    if (Labels.Count > page)
                    {
                        page++;
                        y = y + 450;

                        using (MemoryStream ms2 = new MemoryStream(Labels[page - 1]))
                        using (System.Drawing.Image img2 = System.Drawing.Image.FromStream(ms2))
                        {
                            if (IsPDFPrinter)
                            {
                                ev.Graphics.DrawRectangle(Pens.Gray, new Rectangle(x - 1, y - 1,
                                    (int)(_labelWidthInches * 100) + 1, (int)(_labelHeightInches * 100) + 1));
                            }

                            ev.Graphics.DrawImage(img2, x, y, (int)((scaledWidth * 1.0) / printerResolution * 100), (int)(scaledHeight * 1.0 / printerResolution * 100));

                        }
                    }
                }

                // With three labels on a PDF printer, the first sheet draws labels 1 and 2,
                // leaving page at 2, and this raises it to 3 with more pages to come. The second
                // sheet draws label 3 and ends, resetting page and IsPreview so the same document
                // can be rendered again from the start.
                if (page < Labels.Count)
                {
                    ev.HasMorePages = true;
                    page++;

                }
                else
                {
                    ev.HasMorePages = false;
                    page = 1;
                    IsPreview = false;
                }
            }
        }

        /// <summary>
        /// Leaves Labels as an empty list rather than null and drops the document; Print builds a
        /// new document, so the instance can still be used afterwards.
        /// </summary>
        public void Dispose()
        {
            Labels = new List<byte[]>();

            printDocument1?.Dispose();
            printDocument1 = null;
        }
    }
}
