/*
 * Declares an asynchronous export of a read-only list of recording items with a signature string
 * and cancellation token, plus an ExportJobStarted event.
 */
namespace Client.Views.Navigation.Playback.Export
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Client.Recording.Export;

    public interface IExportService
    {
        event EventHandler ExportJobStarted;

        Task ExportAsync(IReadOnlyList<ExportRecordingViewModel> toExport, string digitalSignature, CancellationToken ct);
    }
}
