/*
 * Declares building a PDF document from external data results and their column headers,
 * asynchronously and with cancellation.
 */
using Client.Common.UI.UIHelpers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recordings.ExternalData.Private.Pdf
{
    internal interface IExternalDataPdfService
    {
        Task<PdfDocument> CreateDocumentAsync(IReadOnlyList<ColumnDescriptor> headers, IReadOnlyList<ExternalDataResultModel> externalDataList, CancellationToken ct);
    }
}
