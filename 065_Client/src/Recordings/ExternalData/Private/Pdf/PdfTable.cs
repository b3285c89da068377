using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using Telvonex.Core.Logging;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Client.Recordings.ExternalData.Private.Pdf
{
    /// <summary>
    /// A class for building a pdf table for the document. 
    /// </summary>
    internal sealed class PdfTable
    {
        // Max number of columns in the table, should be 10.
        private const int MaxColumns = 10;
        // Font size are measured in pixels, and 96 pixels is one inch. In MigraDoc one inch is 72 points. 
        private const int PixelsPerInch = 96;
        private const int DefaultMaxWordWidth = 66;
        private const int MaxSubtractFontSize = 2;
        private readonly MigraDocCore.DocumentObjectModel.Font font;
        private readonly IReadOnlyList<ColumnDescriptor> columnHeaders;
        private readonly Table table;
        private readonly MigraDocCore.DocumentObjectModel.Color telvonexColorShade = new MigraDocCore.DocumentObjectModel.Color(255, 85, 85, 85);
        private readonly MigraDocCore.DocumentObjectModel.Color telvonexColorHeader = new MigraDocCore.DocumentObjectModel.Color(255, 204, 33);
        private readonly MigraDocCore.DocumentObjectModel.Color evenRowColor = Colors.GhostWhite;
        private readonly double differenceOfContentWidthAndTotalColumnWidth;
        private readonly double totalColumnWidth;

        public PdfTable(IReadOnlyList<ColumnDescriptor> columnHeaders, Unit contentWidth, MigraDocCore.DocumentObjectModel.Font fontHeaders, MigraDocCore.DocumentObjectModel.Font fontContent)
        {
            if (columnHeaders.IsEmpty())
            {
                throw new PdfException("No columns exists - can't create a pdf file.");
            }
            this.font = fontHeaders;
            // Only the first 10 headers become columns. Any extra columns are dropped from the
            // report.
            this.columnHeaders = columnHeaders.Count <= MaxColumns ? columnHeaders : columnHeaders.Take(MaxColumns).ToList();
            var numberOfColumns = this.columnHeaders.Count;
            table = new Table
            {
                Borders = { Width = 0.1,
                Color = telvonexColorShade }
            };

            // Each column counts as the larger of two widths: its configured pixel width in
            // points, or the measured width of its ColumnData. For example, 192 px is 2 in, which
            // is 144 pt.
            totalColumnWidth = this.columnHeaders.Sum(c=> Math.Max(Unit.FromInch(PixelToInch(c.Width)).Point,GetStringSizeInPoint(c.ColumnData)));
            // A negative value means that the total column width is bigger than the content width.
            // When the difference is negative we shrink the font size by at most a fixed amount.
            differenceOfContentWidthAndTotalColumnWidth = Unit.FromPoint(contentWidth.Point - totalColumnWidth).Inch;
            if (differenceOfContentWidthAndTotalColumnWidth < 0)
            {
                // Calculating the difference in inch into points
                double maxDifferenceInch = Math.Abs(Unit.FromInch(differenceOfContentWidthAndTotalColumnWidth).Point * .1) / numberOfColumns;
                // Substracting at most the font size by two. Since we always have a fixed nr of columns and a aauto sizing we can't move
                //anything between the columns and hope it will fit.
                font.Size -= Math.Min(maxDifferenceInch, MaxSubtractFontSize); 
            }
            

            // Each column gets its share of the surplus or shortfall. It is then widened again if
            // its ColumnData needs more room.
            for (int i = 0; i < numberOfColumns; i++)
            {
                // Get the correct width for a column.
                Unit columnMaxWidth = GetCorrectMaxWidth(columnHeaders[i].Width, differenceOfContentWidthAndTotalColumnWidth);
                // Calculate the correct width of a column that is the header the longest string sized in the document.
                columnMaxWidth = Unit.FromPoint(Math.Max(columnMaxWidth.Point, GetStringSizeInPoint(columnHeaders[i].ColumnData)));
                var column = table.AddColumn(columnMaxWidth);
                // The content font is applied after any shrinking, so column text uses the reduced
                // size.
                column.Format.Font.Name = fontContent.Name;
                column.Format.Font.Size = fontContent.Size;
            }
        }

        public int MaxPdfColumns => MaxColumns;

        /// <summary>
        /// Adds one row of data to the table.
        /// </summary>
        /// <exception cref="PdfException">Thrown when there is a failure in writing to the pdf file</exception>
        public void AddTableRow(IDictionary<string, PdfDataField> values)
        {
            Row row = table.AddRow();
            row.Format.Font.Bold = false;

            // The header row is row 1, so the first data row is row 2 and gets shaded. After that,
            // shading alternates.
            if (table.Rows.Count % 2 == 0)
            {
                row.Shading.Color = evenRowColor;
            }

            // The cell index follows the header position, not the dictionary. A missing key leaves
            // that cell blank.
            int currentColumnIndices = 0;
            foreach (ColumnDescriptor column in columnHeaders)
            {
                // Checks which value that are going to be displayed in each row for one column heading.
                if (values.TryGetValue(column.ColumnHeader, out var value))
                {
                    Unit columnWidth = GetCorrectMaxWidth(column.Width, differenceOfContentWidthAndTotalColumnWidth);

                    if (value.HasImage)
                    {
                        row.Cells[currentColumnIndices].Format.Alignment = ParagraphAlignment.Center;
                        row.Cells[currentColumnIndices].VerticalAlignment = VerticalAlignment.Center;
                        // If the image cannot be decoded, the size below comes back as 0 by 0.
                        var image = row.Cells[currentColumnIndices].AddParagraph().AddImage(ImageSource.FromBinary(Guid.NewGuid().ToString(), () => value.ImageData));
                        // Getting the correct width and height for the image with respect to the columns width.
                        var (width, height) = GetImageHeightAndWidth(value.ImageData);

                        // Width and height are each capped at the column width on their own.
                        image.Width = Unit.FromPoint(Math.Min(width.Point, columnWidth.Point));
                        image.Height =  Unit.FromPoint(Math.Min(height.Point,columnWidth.Point));

                    }
                    else
                    {
                        // Long words are broken to fit within this column's width in points.
                        row.Cells[currentColumnIndices].AddParagraph(InsertSpacesInLongWords(value.Text, columnWidth.Point));
                    }
                }
                currentColumnIndices++;
            }
        }

        /// <summary>
        /// Adds the first row of headers for the columns in the table.
        /// </summary>
        public void AddTableColumn()
        {
            Row row = table.AddRow();
            // As a heading row, MigraDoc repeats this row at the top of every page.
            row.HeadingFormat = true;
            row.Format.Font.Bold = true;
            row.Shading.Color = telvonexColorHeader;

            for (int i = 0; i < table.Columns.Count; i++)
            {
                // Header text is broken at the default 66 pt rather than the column width.
                row.Cells[i].AddParagraph(InsertSpacesInLongWords(columnHeaders[i].ColumnHeader));
            }
        }

        /// <summary>
        /// Check if our table is empty.
        /// </summary>
        public bool IsEmpty()
        {
            return table.IsEmpty;
        }

        internal MigraDocCore.DocumentObjectModel.Tables.Table ConvertToTable()
        {
            return table;
        }

        /// <summary>
        /// Example: a 96 px column is 1 in, or 72 pt. Against a 720 pt total, its share is 0.1. A
        /// shortfall of 1 in removes 0.1 in, leaving 0.9 in, or 64.8 pt.
        /// </summary>
        private MigraDocCore.DocumentObjectModel.Unit GetCorrectMaxWidth(double columnWidth, double differenceFromContentWidthAndTotalColumnWidth)
        {
            // Percentage of the width of one column in respect of the total column width in inches
            var percentageOfWidth = Unit.FromInch(PixelToInch(columnWidth)).Point / totalColumnWidth * 100 * .01;
            // How much to add or remove for the specific column
            var percentageOfDifference = differenceFromContentWidthAndTotalColumnWidth * percentageOfWidth;
            // Add a value to the current value if positive and substract a value if negative.
            var correctWidth = (Unit)(percentageOfDifference < 0
                                        ? Math.Abs(PixelToInch(columnWidth) - Math.Abs(percentageOfDifference))
                                        : PixelToInch(columnWidth) + percentageOfDifference);

            // In migradoc, Unit.FromInch() means 1 inch = 72 "document units" (points). So, it's converting an inch value to points.
            return Unit.FromInch(correctWidth.Point);
        }

        private (MigraDocCore.DocumentObjectModel.Unit width, MigraDocCore.DocumentObjectModel.Unit height) GetImageHeightAndWidth(byte[] image)
        {
            try
            {
                using var ms = new MemoryStream(image);
                using var imageBitmap = new Bitmap(ms);
                {
                    // Converting from pixels to units in docs.
                    MigraDocCore.DocumentObjectModel.Unit width = Unit.FromInch(PixelToInch(imageBitmap.Width));
                    MigraDocCore.DocumentObjectModel.Unit height = Unit.FromInch(PixelToInch(imageBitmap.Height));
                    return (width, height);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to read image and get height and width. {e}");
            }
            // A zero size means the image is drawn at zero width and height.
            return ((Unit)0, (Unit)0);
        }

        /// <summary>
        /// 96 pixels make one inch, so 144 px is 1.5 in.
        /// </summary>
        private double PixelToInch(double value)
        {
            return value / PixelsPerInch;
        }

        /// <summary>
        /// Get the width of a string. 
        /// </summary>
        /// <param name="content">The content to be counted </param>
        /// <returns>Returns the width of the string in points</returns>
        private double GetStringSizeInPoint(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return 0;
            }

            // A throwaway PdfSharp page is created only to get an XGraphics that can measure text.
            // It uses the current, possibly shrunk, font size.
            using var document = new PdfSharpCore.Pdf.PdfDocument();
            using var graphics = XGraphics.FromPdfPage(document.AddPage());
            var font = new XFont(this.font.Name, this.font.Size.Point);
            var size = graphics.MeasureString(content, font);
            return size.Width;

        }
        /// <summary>
        /// This method will return a new string with an added space after every word that has a word width greater than the set maxWordWidth
        /// that defaults to 66 units in the PDFdocument.
        /// </summary>
        /// <param name="content">Content string that shall be checked.</param>
        /// <param name="maxWordWidth">The max width of each word before inserting a space.</param>
        /// <returns>Returns a new string with inserted spaces for words with greater length than Max word width</returns>
        private string InsertSpacesInLongWords(string content, double maxWordWidth = DefaultMaxWordWidth)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            using var document = new PdfSharpCore.Pdf.PdfDocument();
            using var graphics = XGraphics.FromPdfPage(document.AddPage());
            var font = new XFont(this.font.Name, this.font.Size.Point);

            // Whitespace-only content is returned unchanged.
            if (content.Trim().Length > 0)
            {
                XSize size = graphics.MeasureString(content, font);
                if (size.Width > maxWordWidth)
                {
                    // Calculate the total width of the word
                    StringBuilder sBuilder = new StringBuilder();
                    StringBuilder builder = new StringBuilder();

                    // Text is measured one character at a time. When the run grows past
                    // maxWordWidth, a space goes in before the last character and the run starts
                    // over. Whitespace also ends a run, so each word is measured on its own.
                    foreach (char c in content)
                    {
                        builder.Append(c);
                        size = graphics.MeasureString(builder.ToString(), font);

                        if (size.Width > maxWordWidth)
                        {
                            builder.Insert(builder.Length - 1, " ");
                            sBuilder.Append(builder);
                            builder.Clear();
                        }
                        else if (char.IsWhiteSpace(c))
                        {
                            sBuilder.Append(builder);
                            builder.Clear();
                        }
                    }
                    sBuilder.Append(builder);
                    content = sBuilder.ToString();
                }
            }
            return content;
        }
    }
}
