/*
 * Declares the export dialog's model: a settable timeline view model and a concurrent observable
 * collection of recordings. Update and both Remove overloads take recordings and a cancellation
 * token and return a read-only list. One Remove works at a nullable position that can be forced
 * exact, and the other works on a nullable start and end range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

using Client.Common.UI.Controls.TimeLine;



namespace Client.Recording.Export
{
    interface IExportViewModel : IDialogViewModelBase, INotifyPropertyChanged
    {
        ITimelineViewModel TimelineViewModel { get; set; }
        IConcurrentObservableCollection<ExportRecordingViewModel> Recordings { get; }
        IReadOnlyList<ExportRecordingViewModel> Update(IEnumerable<ExportRecordingViewModel> recordingModels, CancellationToken ct);
        IReadOnlyList<ExportRecordingViewModel> Remove(IEnumerable<ExportRecordingViewModel> recordingModels, DateTime? pos, bool forceExactPosition, CancellationToken ct);
        IReadOnlyList<ExportRecordingViewModel> Remove(IEnumerable<ExportRecordingViewModel> recordingModels, DateTime? start, DateTime? end, CancellationToken ct);
        void Clear();
    }
}
