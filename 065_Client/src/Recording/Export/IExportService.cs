/*
 * Declares asynchronous, cancellable export of a recording list with a digital signature string,
 * plus an ExportJobStarted event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;



namespace Client.Recording.Export
{
    public interface IExportService
    {
        event EventHandler ExportJobStarted;

        Task ExportAsync(IReadOnlyList<ExportRecordingViewModel> toExport, string digitalSignature, CancellationToken ct);
    }
}
