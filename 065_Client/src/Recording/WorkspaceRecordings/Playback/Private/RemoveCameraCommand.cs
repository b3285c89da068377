/*
 * Removes a camera from the recording search when invoked with a frame from either the live view
 * or the playback view. The command can always execute, and its CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested. Execute turns the parameter into a CameraId (camera id plus
 * server id) and starts the asynchronous removal.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Common;
using Client.LiveView.Views.Data;
using Client.Recording.WorkspaceRecordings.Searcher;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    public class RemoveCameraCommand : ICommand
    {
        private readonly IRecordingSearchService recordingSearchService;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveCameraCommand"/> class.
        /// </summary>
        public RemoveCameraCommand(IRecordingSearchService recordingSearchService)
        {
            this.recordingSearchService = recordingSearchService;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            CameraId cameraId = null;
            // A CameraViewFrame counts only when its CameraId has a value; otherwise it falls
            // through to the later checks.
            if (parameter is CameraViewFrame cameraViewFrame && cameraViewFrame.CameraId.HasValue)
            {
                cameraId = new CameraId(cameraViewFrame.CameraId.Value, cameraViewFrame.ServerId);
            }
            else if (parameter is PlaybackViewFrame recordingViewFrame)
            {
                cameraId = new CameraId(recordingViewFrame.CameraId, recordingViewFrame.ServerId);
            }
            else
            {
                // When neither branch matches, cameraId stays null.
                Log.Error("Unknown object type: {0}", parameter);
            }

            // The removal task is not awaited; it is handed to FailOnFaulted.
            recordingSearchService.RemoveCameraAsync(cameraId).FailOnFaulted();
        }
    }
}
