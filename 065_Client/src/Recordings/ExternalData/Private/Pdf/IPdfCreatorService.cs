/*
 * Declares saving a PDF document to a file path, asynchronously and with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recordings.ExternalData.Private.Pdf
{
    internal interface IPdfCreatorService
    {
        Task SavePdfDocumentAsync(PdfDocument pdfDocument, string filePath, CancellationToken ct);
    }
}
