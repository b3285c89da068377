/*
 * Declares a disposable export job that takes a server, recordings and signature through
 * Initialize. It then offers a cancellable StartExportAsync and a parameterless ExportAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.ClientCommunication.Servers;



namespace Client.Recording.Export.Private
{
    interface IExportClientJob : IDisposable
    {
        void Initialize(ServerId serverId, IReadOnlyList<ExportRecordingViewModel> recordings, string signature);
        Task StartExportAsync(CancellationToken ct);
        Task ExportAsync();
    }
}
