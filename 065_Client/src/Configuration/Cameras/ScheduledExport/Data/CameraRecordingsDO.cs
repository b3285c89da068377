using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

using Telvonex.ClientCommunication.Prism;

using WindowsClientApi.Video.Recording;

using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;

namespace Client.Configuration.Cameras.ScheduledExport.Data
{
    /// <summary>
    /// Contains information about recordings for one camera
    /// </summary>
    public class CameraRecordingsDO : DependencyObject, ICloneable
    {
        public static readonly DependencyProperty RecordingsProperty =
            DependencyProperty.Register("Recordings", typeof(ObservableCollection<RecordingViewModel>), typeof(CameraRecordingsDO), null);

        public static readonly DependencyProperty CameraProperty =
            DependencyProperty.Register("Camera", typeof(MinimalCameraViewModel), typeof(CameraRecordingsDO), null);

        public static readonly DependencyProperty DisplayedTimeIntervalProperty =
            DependencyProperty.Register("DisplayedTimeInterval", typeof(DateTimeIntervalDO), typeof(CameraRecordingsDO), null);

        public CameraRecordingsDO()
        {
            this.Recordings = new ObservableCollection<RecordingViewModel>();
        }

        public ObservableCollection<RecordingViewModel> Recordings
        {
            get { return (ObservableCollection<RecordingViewModel>)GetValue(RecordingsProperty); }
            set { SetValue(RecordingsProperty, value); }
        }

        public MinimalCameraViewModel Camera
        {
            get { return (MinimalCameraViewModel)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        public DateTimeIntervalDO DisplayedTimeInterval
        {
            get { return (DateTimeIntervalDO)GetValue(DisplayedTimeIntervalProperty); }
            set { SetValue(DisplayedTimeIntervalProperty, value); }
        }

        /// <summary>
        /// Builds a new drop payload on every read, so each drag gets its own layout item. Camera
        /// and Camera.Id must be set, because Id.Value is read.
        /// </summary>
        public object DragDropDataObject
        {
            get
            {
                LayoutItem layoutItem = ServiceLocator.Get<IViewFrameService>().CreateLayoutItem(this.Camera.ServerId, new[] { new Client.Common.CameraId(this.Camera.Id.Value, this.Camera.ServerId) });
                return new PlaybackViewDropData(layoutItem);
            }
        }

        /// <summary>
        /// Get first time for any of the recordings
        /// </summary>
        public DateTime FirstDateTime
        {
            // With no recordings, or a null collection, this returns DateTime.MaxValue, so it
            // sorts after any real time when taking a minimum over cameras.
            get
            {
                if (this.Recordings == null)
                    return DateTime.MaxValue;

                DateTime min = DateTime.MaxValue;
                foreach (RecordingViewModel recording in this.Recordings)
                {
                    if (recording.StartTime < min)
                        min = recording.StartTime;
                }
                return min;
            }
        }

        /// <summary>
        /// Get last time for any of the recordings
        /// </summary>
        public DateTime LastDateTime
        {
            // With no recordings, or a null collection, this returns DateTime.MinValue, the
            // counterpart of FirstDateTime's MaxValue sentinel.
            get
            {
                if (this.Recordings == null)
                    return DateTime.MinValue;

                DateTime max = DateTime.MinValue;
                foreach (RecordingViewModel recording in this.Recordings)
                {
                    if (recording.EndTime > max)
                        max = recording.EndTime;
                }
                return max;
            }
        }

        /// <summary>
        /// Get all sequence ids for all recordings
        /// </summary>
        public IEnumerable<int> RecordingSequenceIds
        {
            get
            {
                // This is lazy, so it reflects the collection at the time it is enumerated, not at
                // the time this getter is called.
                return this.Recordings.Select(recording => recording.SequenceId);
            }
        }

        /// <summary>
        /// Get camera recordings from server recordings
        /// </summary>
        public static IList<CameraRecordingsDO> GetCameraRecordings(IList<RecordingDto> recordings)
        {
            // Groups in the order each camera first appears. The linear search per recording makes
            // this quadratic in the number of cameras, which is fine for small camera counts.
            IList<CameraRecordingsDO> cameraRecordingsDOList = new List<CameraRecordingsDO>();
            foreach (RecordingDto recording in recordings)
            {
                // search for camera
                bool found = false;
                foreach (CameraRecordingsDO cameraRecordings in cameraRecordingsDOList)
                {
                    // Cameras are matched on Id only. Two recordings with the same camera Id from
                    // different servers would land in the same group.
                    if (cameraRecordings.Camera.Id == recording.Camera.Id)
                    {
                        found = true;
                        cameraRecordings.Recordings.Add(new RecordingViewModel(recording));
                        break;
                    }
                }

                // add new camera recordings
                if (!found)
                {
                    CameraRecordingsDO cameraRecordings = new CameraRecordingsDO();
                    RecordingViewModel recordingViewModel = new RecordingViewModel(recording);
                    // The group's Camera is the view model converted from the first recording of
                    // that camera. Later recordings keep their own converted copies.
                    cameraRecordings.Camera = recordingViewModel.Camera;
                    cameraRecordings.Recordings.Add(recordingViewModel);

                    cameraRecordingsDOList.Add(cameraRecordings);
                }
            }
            return cameraRecordingsDOList;
        }

        #region ICloneable implementation

        /// <summary>
        /// Make a copy of the current object.
        /// </summary>
        public object Clone()
        {
            // This is a deep copy. Camera and DisplayedTimeInterval must be non-null, or Clone
            // throws.
            CameraRecordingsDO cloneCameraRecordingsDO = new CameraRecordingsDO();
            cloneCameraRecordingsDO.Camera = (MinimalCameraViewModel)this.Camera.Clone();
            cloneCameraRecordingsDO.DisplayedTimeInterval = (DateTimeIntervalDO)this.DisplayedTimeInterval.Clone();

            foreach (RecordingViewModel recording in this.Recordings)
            {
                cloneCameraRecordingsDO.Recordings.Add((RecordingViewModel)recording.Clone());
            }

            return cloneCameraRecordingsDO;
        }

        #endregion


        /// <summary>
        /// Gets a list with recordings within the time interval
        /// </summary>
        /// <param name="dateTimeInterval">DateTimeIntervalDO to base the recordings on</param>
        /// <returns>List<RecordingViewModel></returns>
        public IEnumerable<RecordingViewModel> GetRecordingsByInterval(DateTimeIntervalDO dateTimeInterval)
        {
            // The returned recordings are clones clipped to the interval, so the stored recordings
            // keep their full times. For example, a recording from 10:00 to 10:30 and an interval
            // from 10:10 to 10:20 give a clone from 10:10 to 10:20.
            List<RecordingViewModel> recordingsInInterval = new List<RecordingViewModel>();

            foreach (RecordingViewModel recording in this.Recordings)
            {
                if (IsWithinTimeInterval(recording, dateTimeInterval))
                {
                    RecordingViewModel recordingToAdd = (RecordingViewModel)recording.Clone();
                    recordingToAdd.LimitTime(dateTimeInterval);
                    recordingsInInterval.Add(recordingToAdd);
                }
            }
            return recordingsInInterval;
        }

        /// <summary>
        /// Search the list of recordings for a give date and time and returns all recordings that
        /// are on this time
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public IEnumerable<RecordingViewModel> GetRecordingsByDateTime(DateTime dateTime)
        {
            // Both ends are inclusive. A time equal to one recording's end and the next one's
            // start matches both. The result is lazy.
            return this.Recordings.Where(recording => dateTime >= recording.StartTime && dateTime <= recording.EndTime);
        }

        /// <summary>
        /// Gets if a given time is within a recording
        /// </summary>
        /// <param name="time">date time</param>
        /// <returns>true if within a recording</returns>
        public bool IsTimeInRecording(DateTime time)
        {
            return this.Recordings.Any(recording => time >= recording.StartTime && time <= recording.EndTime);
        }

        /// <summary>
        /// Search the list of recordings for the next start time after the given time
        /// </summary>
        public DateTime? FindNextStartTime(DateTime offset)
        {
            // Returns the earliest start strictly after offset, or null if there is none. A
            // recording starting exactly at offset is skipped, so repeated calls step forward.
            DateTime? result = null;

            foreach (RecordingViewModel recording in this.Recordings)
            {
                if ((recording.StartTime > offset) && (result == null || result > recording.StartTime))
                {
                    result = recording.StartTime;
                }
            }
            return result;
        }

        /// <summary>
        /// Search the list of recordings for the previous start time before the given time
        /// </summary>
        public DateTime? FindPreviousStartTime(DateTime offset)
        {
            // Returns the latest start strictly before offset, or null if there is none. A
            // recording starting exactly at offset is skipped, so repeated calls step backward.
            DateTime? result = null;

            foreach (RecordingViewModel recording in this.Recordings)
            {
                if ((recording.StartTime < offset) && (result == null || result < recording.StartTime))
                {
                    result = recording.StartTime;
                }
            }
            return result;
        }

        /// <summary>
        /// Determine whether the time of the given recordings falls within the requested time interval
        /// </summary>
        /// <param name="recording">The recording to check for time</param>
        /// <param name="timeInterval">The time interval to check the recording's time for</param>
        /// <returns>True if the recording's time falls within the time interval</returns>
        private static bool IsWithinTimeInterval(RecordingViewModel recording, DateTimeIntervalDO timeInterval)
        {
            // Overlap has three cases: the start is inside the interval, the end is inside it, or
            // the recording spans the whole interval. All bounds are inclusive through Contains.
            return timeInterval.Contains(recording.StartTime) || timeInterval.Contains(recording.EndTime) || 
                (recording.StartTime < timeInterval.StartTime && recording.EndTime > timeInterval.EndTime);
        }
    }
}
