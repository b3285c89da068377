namespace Client.Views.Navigation.Playback.Export
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Recording.Export;

    /// <summary>
    /// The export dialog's model, which tracks the recordings chosen for export.
    /// </summary>
    internal interface IExportViewModel : IDialogViewModelBase
    {
        ITimelineViewModel TimelineViewModel { get; set; }

        /// <summary>
        /// All recordings we store in view model.
        /// </summary>
        IConcurrentObservableCollection<ExportRecordingViewModel> Recordings { get; }

        /// <summary>
        /// Updates or adds recordings.
        /// </summary>
        /// <returns>Added recordings.</returns>
        IReadOnlyList<ExportRecordingViewModel> Update(IEnumerable<ExportRecordingViewModel> recordingModels, CancellationToken ct);

        /// <summary>
        /// Remove <see cref="ExportRecordingViewModel"/> from <see cref="Recordings"/> if contained.
        /// </summary>
        /// <returns>Removed <see cref="ExportRecordingViewModel"/>.</returns>
        IReadOnlyList<ExportRecordingViewModel> Remove(
            IEnumerable<ExportRecordingViewModel> recordingModels,
            DateTime? pos,
            bool forceExactPosition,
            CancellationToken ct);

        /// <summary>
        /// Removes recordings within a time range; either bound may be null.
        /// </summary>
        IReadOnlyList<ExportRecordingViewModel> Remove(
            IEnumerable<ExportRecordingViewModel> recordingModels,
            DateTime? start,
            DateTime? end,
            CancellationToken ct);

        /// <summary>
        /// Empties Recordings.
        /// </summary>
        void Clear();
    }
}
