using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Client.Common.UI.UIHelpers;
using Client.Recordings.ExternalData.Private.Pdf;

namespace Client.Recordings.ExternalData.Private
{
    /// <summary>
    /// Builds the PDF document first, then saves it to the path.
    /// </summary>
    class ExternalDataExportPdfProvider : IExternalDataExportProvider
    {
        readonly IExternalDataPdfService externalDataPdfService;
        readonly IPdfCreatorService pdfCreatorService;

        public ExternalDataExportPdfProvider(IExternalDataPdfService externalDataPdfService, IPdfCreatorService pdfCreatorService)
        {
            this.externalDataPdfService = externalDataPdfService;
            this.pdfCreatorService = pdfCreatorService;
        }

/// <summary>
/// Asynchronously exports external data to a PDF file at a specified file path.
/// The document is created first and then saved to the file.
/// </summary>
/// <param name="path">
///     The path of the file that is to be created
/// </param>
/// <param name="headers">
///     Headers for the columns of the external data. These are used to pick the correct data
///     from corresponding dataModels provided by <paramref name="externalDataList"/>
/// </param>
/// <param name="externalDataList">
///     A list of external data to be used for constructing a document
/// </param>
/// <param name="ct">
///     Cancellation token to interrupt running background tasks
/// </param>
        public async Task ExportDataAsync(string path, IReadOnlyList<ColumnDescriptor> headers, IReadOnlyList<ExternalDataResultModel> externalDataList, CancellationToken ct)
        {
            try
            {
                // Checked before building and again before saving, so a cancel during building
                // never reaches the save.
                ct.ThrowIfCancellationRequested();

               PdfDocument document = await externalDataPdfService.CreateDocumentAsync(headers, externalDataList, ct);

                ct.ThrowIfCancellationRequested();

               await pdfCreatorService.SavePdfDocumentAsync(document, path, ct);

            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Warn("Failed to fetch images for pdf report: {0}", e);
                throw;
            }
            catch (PdfException e)
            {
                // Rethrown after logging so the caller sees the failure.
                Log.Warn("Failed to generate pdf document: {0}", e);
                throw;
            }
        }
    }
}
