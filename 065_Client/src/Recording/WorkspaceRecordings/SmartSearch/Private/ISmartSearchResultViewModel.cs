/*
 * Describes one smart search result: the camera as an int and as a CameraId, its name, start and
 * end times as text and DateTime values, and a thumbnail refreshed asynchronously from a
 * recording.
 */
using System;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Recording.FrameGrabber;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    public interface ISmartSearchResultViewModel : IViewModelBase
    {
        int CameraId { get;}

        CameraId CameraIdId { get; }

        string CameraName { get; }
        
        string LocalStartTime { get; }
        
        string LocalStartDate { get; }

        DateTime StartTime { get; }

        DateTime LocalEndTime { get; }

        DateTime EndTime { get; }

        IThumbnailViewModel Thumbnail { get; }

        Task UpdateThumbnailAsync(RecordingViewModel recording);
    }
}
