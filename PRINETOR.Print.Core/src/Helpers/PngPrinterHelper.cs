/*
 * Prints one or more encoded images, held as byte arrays, on a named Windows printer through a
 * System.Drawing PrintDocument. Print stores the images, resets its state and calls Init to build
 * a new document for the printer; PrintDocument.Print then raises PrintPage once per page. For
 * each page the handler decodes the image, scales it to fit the label size at the printer's
 * resolution, and draws it at a margin that depends on whether the paper looks like a label. The
 * page field is shared by Print and the handler: the handler advances it, sets HasMorePages, and
 * resets it to 1 after the last page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using PRINETOR.Print.Core.Models;

namespace PRINETOR.Print.Core.Helpers
{
    public class PngPrinterHelper : IDisposable
    {
        /// <summary>
        /// Encoded images, one per label; page indexes into it starting at 1.
        /// </summary>
        List<byte[]> Labels;
        /// <summary>
        /// Set only by PrintPreviewControl and cleared after the last page. When set on a label
        /// printer, the handler draws two images on each page.
        /// </summary>
        bool IsPreview = false;
        /// <summary>
        /// Print sets this to false on every call; when true, the handler rotates each image 180
        /// degrees, except on PDF printers.
        /// </summary>
        bool InvertImage = false;
        public string LabelPrinter { get; set; }
        /// <summary>
        /// 1-based index into Labels of the next image to draw.
        /// </summary>
        int page = 1;
        /// <summary>
        /// The label size in inches. It sets the custom paper size in hundredths of an inch and the
        /// scaling limit in printer dots.
        /// </summary>
        decimal _labelWidthInches = 6.78M;
        decimal _labelHeightInches = 3.83M;

        PrintDocument printDocument1;

        public PngPrinterHelper(string printer)
        {
            LabelPrinter = printer;
        }

        public void Print(byte[] image)
        {
            Print(new List<byte[]> { image });
        }

        /// <summary>
        /// Every call resets the inversion flag and the page counter and rebuilds the print
        /// document, so no page settings carry over from an earlier job, even one that failed.
        /// </summary>
        public void Print(List<byte[]> images)
        {
            try
            {
                InvertImage = false;
                page = 1;
                Labels = images;
                Init();

                printDocument1.Print();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Any paper kind other than A4, A5 or Letter counts as a label. It reads printDocument1,
        /// so before the first Print, or after Dispose, it throws NullReferenceException.
        /// </summary>
        public bool IsLabelPrinter => printDocument1.DefaultPageSettings.PaperSize.Kind != PaperKind.A4 && printDocument1.DefaultPageSettings.PaperSize.Kind != PaperKind.A5 && printDocument1.DefaultPageSettings.PaperSize.Kind != PaperKind.Letter;
        /// <summary>
        /// A case-sensitive substring check on the printer name.
        /// </summary>
        public bool IsPDFPrinter => LabelPrinter.Contains("PDF");

        private void Init()
        {
            // The previous job's document is disposed before it is replaced, which releases it and
            // its PrintPage handler.
            printDocument1?.Dispose();
            printDocument1 = new PrintDocument();
            printDocument1.PrintPage += new PrintPageEventHandler(printDocument1_PrintPage);
            // The printer name has to be set before DefaultPageSettings is read below, because
            // those settings come from the selected printer.
            printDocument1.PrinterSettings.PrinterName = LabelPrinter;
            // Custom paper is replaced with the label size in hundredths of an inch (Height 678,
            // Width 383) and switched to landscape.
            if (printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.Custom)
            {
                printDocument1.DefaultPageSettings.PaperSize = new PaperSize
                {
                    //NOTES: the size of this paper based on certain printer settings;
                    Height = (int)(_labelWidthInches * 100),
                    Width = (int)(_labelHeightInches * 100),
                    PaperName = "LordaTor Custom"
                };
                printDocument1.DefaultPageSettings.Landscape = true;
            }
        }

        /// <summary>
        /// Shows a modal preview of the current document. IsPreview is set first so the handler
        /// stacks two labels per page on label printers. Standard paper with more than one label is
        /// zoomed to 0.5 so both fit on screen.
        /// </summary>
        private void PrintPreviewControl()
        {
            IsPreview = true;
            var printPreviewDialog1 = new PrintPreviewDialog();
            printPreviewDialog1.Document = printDocument1;
            printPreviewDialog1.Width = 900;
            printPreviewDialog1.Height = 600;
            printPreviewDialog1.ShowIcon = true;

            if (this.printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.A4 || this.printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.A5 || this.printDocument1.DefaultPageSettings.PaperSize.Kind == PaperKind.Letter)
            {
                if (Labels.Count > 1)
                {
                    printPreviewDialog1.PrintPreviewControl.Zoom = 0.5;
                }
                else
                {
                    printPreviewDialog1.PrintPreviewControl.Zoom = 1d;
                }
            }
            else
            {
                printPreviewDialog1.PrintPreviewControl.Zoom = 1d;
            }

            printPreviewDialog1.BringToFront();
            printPreviewDialog1.Focus();
            printPreviewDialog1.ShowDialog();
        }

        /// <summary>
        /// Draws Labels[page - 1] on the current page. An empty list throws here, because
        /// PrintDocument raises PrintPage at least once.
        /// </summary>
        private void printDocument1_PrintPage(System.Object sender, PrintPageEventArgs ev)
        {
            using (var ms = new MemoryStream(Labels[page - 1]))
            {
                using (var image = Image.FromStream(ms))
                {
                    if (InvertImage && !IsPDFPrinter)
                    {
                        image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    }

                    //handle printer resolution;
                    var resolutionX = this.printDocument1.DefaultPageSettings.PrinterResolution.X;


                    //quick fix: printer returns 600
                    if (resolutionX >= 300)
                        resolutionX = 203;

                    // Margins are in the Graphics default print unit, hundredths of an inch, so 60
                    // equals 0.6 inch.
                    var landscapeMargin = 0;
                    var portraitMargin = 0;

                    ev.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    ev.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    ev.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    ev.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

                    var widthResized = 0;
                    var heightResized = 0;
                    // The limits are in printer dots. At 203 dpi: 6.78 × 203 = 1376 wide, 3.83 ×
                    // 203 = 777 high.
                    var maxWidth = (int)(_labelWidthInches * resolutionX);
                    var maxHeight = (int)(_labelHeightInches * resolutionX);


                    //Check resolution of image vs printer size;
                    if (image.Width > maxWidth)
                    {
                        var scale = (decimal)(maxWidth * 1.0 / image.Width);
                        widthResized = maxWidth;
                        heightResized = (int)(image.Height * scale);
                    }
                    else
                    {
                        widthResized = image.Width;
                        heightResized = image.Height;
                    }

                    if (heightResized > maxHeight)
                    {
                        var scale = (decimal)(maxHeight * 1.0 / heightResized);
                        heightResized = maxHeight;
                        widthResized = (int)(widthResized * scale);
                    }



                    // Standard paper gets a 0.6 inch margin on both axes; label paper keeps both
                    // at 0.
                    if (IsLabelPrinter == false)
                    {
                        landscapeMargin = 60;
                        portraitMargin = 60;
                    }
                    else
                    {
                        landscapeMargin = 0;
                    }

                    // PDF output gets a gray frame one unit outside the 678×383 label area, so the
                    // label's edge shows.
                    if (IsPDFPrinter)
                    {
                        ev.Graphics.DrawRectangle(Pens.Gray, new Rectangle(landscapeMargin - 1, portraitMargin - 1, (int)(_labelWidthInches * 100) + 1, (int)(_labelHeightInches * 100) + 1));
                    }

                    // Dots divided by dpi give inches, times 100 gives display units. For example,
                    // 1376 / 203 × 100 = 677.
                    ev.Graphics.DrawImage(image, landscapeMargin, portraitMargin, (int)(widthResized * 1.0 / resolutionX * 100), (int)(heightResized * 1.0 / resolutionX * 100));

                    //need to overlay 2nd page over existing 1st page. Only applicable for label printer,
                    if (IsPreview && IsLabelPrinter || IsPDFPrinter)
                    {
                        if (Labels.Count > page)
                        {
                            page = page + 1;
                            portraitMargin += 450;
                            using (var ms2 = new MemoryStream(Labels[page - 1]))
                            {
                                using (var image2 = Image.FromStream(ms2))
                                {
                                    if (IsPDFPrinter)
                                    {
                                        ev.Graphics.DrawRectangle(Pens.Gray, new Rectangle(landscapeMargin - 1, portraitMargin - 1, (int)(_labelWidthInches * 100) + 1, (int)(_labelHeightInches * 100) + 1));
                                    }
                                    ev.Graphics.DrawImage(image2, landscapeMargin, portraitMargin, (int)(widthResized * 1.0 / resolutionX * 100), (int)(heightResized * 1.0 / resolutionX * 100));
                                }
                            }
                        }
                    }
                }
            }

            // With three labels on a PDF printer: the first call draws 1 and 2 and leaves page at
            // 2; 2 < 3, so another page follows with page 3. That call draws 3, and 3 < 3 is
            // false, so the job ends and page and IsPreview are reset.
            if (page < Labels.Count)
            {
                ev.HasMorePages = true;
                page = page + 1;
            }
            else
            {
                ev.HasMorePages = false;
                page = 1;
                IsPreview = false;
            }
        }



        /// <summary>
        /// Clears the references and disposes the print document.
        /// </summary>
        public void Dispose()
        {
            // Replacing Labels with an empty list drops the references to the image bytes.
            Labels = new List<byte[]>();
            printDocument1?.Dispose();
            printDocument1 = null;
        }

    }
}
