using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using MigraDocCore.Rendering;
using PdfSharpCore.Fonts;

namespace Client.Recordings.ExternalData.Private.Pdf;

/// <summary>
/// Service for converting PdfDocument documents to pdf files.
/// </summary>
internal class PdfCreatorService : IPdfCreatorService
{
    public Task SavePdfDocumentAsync(PdfDocument pdfDocument, string filePath, CancellationToken ct)
    {
        return RenderAndSaveDocumentAsync(pdfDocument, filePath, ct);
    }

    /// <summary>
    /// Very expensive - when rendring a document.
    /// </summary>
    /// <param name="document">A document that is tobe rendered and saved</param>
    /// <param name="filePath">Filepath for saving the document</param>
    /// <exception cref="PdfException">Exception thrown if the document fails to save</exception>
    private static Task RenderAndSaveDocumentAsync(PdfDocument document, string filePath, CancellationToken ct)
    {
        // Rendering is slow, so it runs on a long-running task.
        return LongRunningTask.Run(() =>
        {
            try
            {
                var renderer = new PdfDocumentRenderer
                {
                    Document = document.ConvertToDocument()
                };
                // Rendering is aborted by throwing from the progress event. That
                // OperationCanceledException is not a PdfSharpException, so it passes through
                // without being wrapped.
                renderer.DocumentRenderer.PrepareDocumentProgress += (s, e) =>
                {
                    ct.ThrowIfCancellationRequested();
                };
                // Page layout happens here. This is the step that takes the time.
                renderer.RenderDocument();
                // The rendered PDF is disposed after Save, including when Save throws.
                using var pdfDocument = renderer.PdfDocument;
                pdfDocument.Save(filePath);
            }
            catch (PdfSharpCore.PdfSharpException ex)
            {
                // Only PdfSharp failures are wrapped in PdfException. Other exceptions propagate
                // unchanged.
                throw new PdfException("Error when rendering and saving the pdf document", ex);
            }
        }, ct);
    }
}
