namespace Client.Views.Navigation.Playback.Export.Private
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Client.Recording.Export;

    /// <summary>
    /// This object is used to do one export job, and should be disposed when the job is done.
    /// The reason for it not being static/non-idisposable is the use of an ObjectListener in the export-event which needs to be destroyed afterwards.
    /// </summary>
    internal interface IExportClientJob : IDisposable
    {
        /// <summary>
        /// Must be called before either export method, once for each job.
        /// </summary>
        void Initialize(ServerId serverId, IReadOnlyList<ExportRecordingViewModel> recordings, string signature);

        Task StartExportAsync(CancellationToken ct);

        /// <summary>
        /// Exports the recordings set in Initialize.
        /// </summary>
        Task ExportAsync();
    }
}
