/*
 * Builds the PDF report for a list of external data results on a long-running task. A PdfDocument
 * gets a banner header, and a PdfTable gets its heading row from the column descriptors. The table
 * then gets one row per result, and the document gets its footer last. Image values are fetched in
 * one batch before any row is built, and only when an image sits in a column that fits in the
 * table. Each row then picks its images from that batch by server id and URI. Rows are
 * dictionaries keyed by column heading text, which PdfTable reads column by column.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Recordings.ExternalData.Private.FieldValue;
using MigraDocCore.Rendering;
using PdfSharpCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Recordings.ExternalData.Private.Pdf
{
    /// <summary>
    /// Pdf service provides methods for creating and saving a pdf.
    /// </summary>
    internal sealed class ExternalDataPdfService : IExternalDataPdfService
    {
        /// <summary>
        /// Same family name that FontResolver resolves from its own .ttf file; any other name goes
        /// to that resolver's fallback.
        /// </summary>
        private const string DefaultFontName = "Lucida Sans Unicode";
        private const double FontSize = 9;
        private readonly IExternalDataImageReportFetcherService externalDataImageReport;
        /// <summary>
        /// One Font instance is shared by every call and by each PdfTable built from it, and
        /// PdfTable lowers its Size when the columns overflow the page, so each build resets the
        /// size first.
        /// </summary>
        private readonly MigraDocCore.DocumentObjectModel.Font font;

        public ExternalDataPdfService(IExternalDataImageReportFetcherService externalDataImageReport)
        {
            this.externalDataImageReport = externalDataImageReport;
            this.font = new MigraDocCore.DocumentObjectModel.Font(DefaultFontName, FontSize);
        }

        /// <summary>
        /// Creates a document from given list of rows. The return value is always a new document, with no references to other objects, and is considered
        /// safe to be saved.
        /// </summary>
        public async Task<PdfDocument> CreateDocumentAsync(
            IReadOnlyList<ColumnDescriptor> headers,
            IReadOnlyList<ExternalDataResultModel> externalDataList,
            CancellationToken ct)
        {
            // The whole build runs on LongRunningTask with the token; the token is also checked
            // before each row and passed to the image fetch.
            return await LongRunningTask.Run(async () =>
            {
                // Using the same font size each time we create a document
                font.Size = FontSize;
                // PdfDocument is created before PdfTable because its style setup reads the font's
                // size, which the PdfTable constructor may then lower.
                PdfDocument pdfDocument = new PdfDocument(font);
                // Throws PdfException when headers is empty, keeps only the first MaxPdfColumns
                // headers, and sizes the columns against the page content width.
                PdfTable pdfTable = new PdfTable(headers, pdfDocument.PageContentWidth(), font, font);
                pdfDocument.CreateHeader();
                pdfTable.AddTableColumn();
                // True only when a column heading equals the Server resource text exactly; each
                // row then gets a server-name cell.
                bool hasManyServers = headers.Any(s => s.ColumnHeader == Resources.Server);
                // Uses the same column limit as PdfTable, so nothing is fetched when images appear
                // only in dropped columns; with the empty array, every image cell stays blank.
                IReadOnlyList<PdfDataField> images = IsThereColumnsWithImages(pdfTable.MaxPdfColumns,headers,externalDataList)
                         ? await externalDataImageReport.ImageFieldValueLoadingForReportAsync(externalDataList, ct)
                         : Array.Empty<PdfDataField>();

                foreach (ExternalDataResultModel externalDataResult in externalDataList)
                {
                    ct.ThrowIfCancellationRequested();
                    IDictionary<string, PdfDataField> fieldValues = GenerateTableFromExternalDataRow(externalDataResult, hasManyServers, images);
                    pdfTable.AddTableRow(fieldValues);
                }
                if (!pdfTable.IsEmpty())
                {
                    pdfDocument.AddTable(pdfTable);
                }

                // Adds the creation time and the page "n / total" fields to the footers of each
                // section.
                pdfDocument.CreateFooter();
                return pdfDocument;
            }, ct);
        }

        /// <summary>
        /// Return true if the columns that fit in the report contain any images in any of the rows.
        /// </summary>
        /// <param name="maxColumns">max number of columns, if we have more columns the user will be instructed throug an info dialog</param>
        /// <param name="headers">The column headers</param>
        /// <param name="externalDataResultModel">The data values</param>
        private static bool IsThereColumnsWithImages(int maxColumns, IReadOnlyList<ColumnDescriptor> headers, IReadOnlyList<ExternalDataResultModel> externalDataResultModel)
        {
            // With no headers or no rows there is nothing to fetch, so the image request is
            // skipped.
            if (headers.IsEmpty())
            {
                return false;
            }
            if (externalDataResultModel.IsEmpty())
            {
                return false;
            }
            // Keeps the same leading headers PdfTable keeps: with 12 headers and maxColumns 10,
            // only the first 10 are checked, so an image only in column 11 gives false.
            var columns = headers.Count > maxColumns ? headers.Take(maxColumns).Select(h => h.ColumnHeader).AsReadOnly() : 
                                                                                             headers.Select(h => h.ColumnHeader).AsReadOnly();
            foreach (var column in columns)
            {
                // Rows without the column key are skipped; a single image value in any row for a
                // kept column is enough.
                bool hasImageColumnBeforeMaxColumnsInRecordingMode = externalDataResultModel.Where(e => e.Data.ContainsKey(column))
                                                                                             .Select(e => e.Data[column])
                                                                                             .Any(e => e is ExternalDataImageFieldValue);
                if (hasImageColumnBeforeMaxColumnsInRecordingMode)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps one result to cell contents keyed by column heading text; AddTableRow looks cells
        /// up by ColumnHeader, so keys that match no kept heading are ignored and absent keys leave
        /// blank cells.
        /// </summary>
        private static IDictionary<string, PdfDataField> GenerateTableFromExternalDataRow(
            ExternalDataResultModel externalDataResult,
            bool hasManyServers,
            IReadOnlyList<PdfDataField> externalDataImages)
        {
            // Source and Time are always present, with the UTC occurrence time shown as local time
            // in the current culture; Dictionary.Add throws ArgumentException if a data key
            // repeats one of these fixed headings.
            var fieldValues = new Dictionary<string, PdfDataField>
            {
                { Resources.ExternalDataSideBar_Source, new PdfDataField(externalDataResult.SourceName.ToString()) },
                { Resources.Time,  new PdfDataField((externalDataResult.OccurrenceTimeUtc.ToLocalTime()).ToString(CultureInfo.CurrentCulture)) }
            };
            if (hasManyServers)
            {
                fieldValues.Add(Resources.Server, new PdfDataField(externalDataResult.ServerName));
            }

            foreach (var externalDataField in externalDataResult.Data)
            {
                // Detect external images and try to get the data from the result that is shared for all rows
                if (externalDataField.Value is ExternalDataImageFieldValue imageValue)
                {
                    var keyImageValue = (imageValue.ServerId, imageValue.Uri);
                    // Matches on both server id and URI, and only among entries that carry image
                    // bytes; the first match wins.
                    var correspondingValueBase64 = externalDataImages.FirstOrDefault(externalImage => externalImage.HasImage &&
                                                                       externalImage.ImageKey.Item2 == keyImageValue.Uri &&
                                                                       externalImage.ImageKey.Item1 == keyImageValue.ServerId);
                    // With no fetched image for the key, the column gets no entry, so its cell
                    // stays empty.
                    if (correspondingValueBase64 != null)
                    {
                        fieldValues.Add(externalDataField.Key, correspondingValueBase64);
                    }
                }
                else
                {
                    // Every non-image value is shown by its DisplayText.
                    fieldValues.Add(externalDataField.Key, new PdfDataField(externalDataField.Value.DisplayText));

                }
            }
            return fieldValues;
        }
    }
}
