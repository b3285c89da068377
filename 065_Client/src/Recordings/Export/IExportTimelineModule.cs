/*
 * Declares the timeline module that manages the export list. It exposes the requests collection,
 * commands to open the export tab and to add, remove or clear entries, and checks on cameras and
 * snapshots.
 */
using Telvonex.MediaEngine.Streaming;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Data;
using System;
using System.Windows.Input;
using Client.Recordings.SmartSearch;

namespace Client.Recordings.Export
{
    public interface IExportTimelineModule : ITimelineModule
    {
        IConcurrentObservableCollection<ExportRequestModel> Requests { get; }

        public ICommand OpenExportTabCommand { get; }

        ICommand AddRecordingsToExportListCommand { get; }

        ICommand AddSmartSearchResultsToExportListCommand { get; }

        public ICommand RemoveFromExportListCommand { get; }

        public ICommand ClearExportListCommand { get; }

        bool IsExportable(CameraModel camera);

        /// <summary>
        /// This check takes the same camera and stream controller as AddSnapshotToExportList, which
        /// also takes the snapshot time.
        /// </summary>
        bool CanAddSnapshotToExportList(CameraModel camera, IStreamController controller);

        void AddSnapshotToExportList(CameraModel camera, IStreamController controller, DateTime timeOfSnapshot);
    }
}
