using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Streaming.MediaStreaming.Obsolete;
using WindowsClientApi.Video.Recording;

using Client.Common.Cameras.Data;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Properties;

namespace Client.Configuration.Cameras.ScheduledExport.Data
{
    /// <summary>
    /// A data class for a recording
    /// </summary>
    public class RecordingViewModel : ViewModelBase, ICloneable
    {
        /// <summary>
        /// View model for one recording shown on the timeline. Start and end are copied from the
        /// DTO and can be clipped by LimitTime, while the other values are read live from
        /// Recording.
        /// </summary>
        private bool isSnapshotLoading;
        private DateTime startTime;
        private DateTime snapshotTime;
        private DateTime endTime;
        private MinimalCameraViewModel camera;
        private bool isLockedFromDeletion;
        private RuleInfoViewModel ruleInfo;
        private bool isSnapshotSuccessful;
        private bool isDecoderMissing;
        private IDispatcherService dispatcherService;

        /// <summary>
        /// Creates a recording viewmodel from a RecordingDto. Uses ServiceLocator to retrieve
        /// dispatcher service
        /// </summary>
        public RecordingViewModel(RecordingDto recording)
            : this(recording, ServiceLocator.Get<IDispatcherService>())
        {
        }

        /// <summary>
        /// Creates a recording viewmodel, and takes an explicit dispatcherservice. This constructor is needed because the views are kept inside Camera Verification in Client Service
        /// </summary>
        /// <param name="recording"></param>
        /// <param name="dispatcherService"></param>
        public RecordingViewModel(RecordingDto recording, IDispatcherService dispatcherService)
        {
            // The snapshot starts in the loading state until one of the Set methods runs on the UI
            // thread.
            this.isSnapshotLoading = true;
            this.Recording = recording;

            this.startTime = recording.StartTime;
            this.snapshotTime = recording.TriggerTime;
            this.endTime = recording.StopTime;
            this.camera = Client.Common.Cameras.DtoDOConverter.ConvertToCameraViewModel(recording.Camera);
            this.isLockedFromDeletion = recording.DeletionLock;
            this.ruleInfo = Client.Configuration.Rules.RuleHandling.Data.DtoDOConverter.ConvertToRuleInfoViewModel(recording.RuleInfo);

            this.dispatcherService = dispatcherService;
        }

        public RecordingDto Recording
        {
            get; private set;
        }
        /// <summary>
        /// Recording start time
        /// </summary>
        public DateTime StartTime
        {
            get { return this.startTime; }
            set
            {
                if (this.startTime != value)
                {
                    this.startTime = value;
                    this.OnPropertiesChanged(() => this.StartTime);
                    this.OnPropertiesChanged(() => this.StartTimeString);
                }
            }
        }

        /// <summary>
        /// Gets the start time of the recording in string form
        /// </summary>
        public string StartTimeString
        {
            // Recomputed on every read. StartTime's setter raises change for this property, so
            // bindings refresh.
            get { return CommonGuiMethods.ConvertToLocalTime(StartTime).ToString(CultureInfo.CurrentCulture); }
        }

        /// <summary>
        /// Recording end time
        /// </summary>
        public DateTime EndTime
        {
            get { return this.endTime; }
            set
            {
                if (this.endTime != value)
                {
                    this.endTime = value;
                    this.OnPropertiesChanged(() => this.EndTime);
                    this.OnPropertiesChanged(() => this.EndTimeString);
                }
            }
        }

        /// <summary>
        /// Gets the recording end time as string form
        /// </summary>
        public string EndTimeString
        {
            get
            {
                // An ongoing recording shows a resource text instead of its current end time.
                if (IsOngoing)
                {
                    return Resources.Recordings_Ongoing;
                }

                return CommonGuiMethods.ConvertToLocalTime(EndTime).ToString(CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Gets the recording sequence ID
        /// </summary>
        public int SequenceId
        {
            get { return this.Recording.SequenceId; }
        }

        /// <summary>
        /// Gets the viewmodel for the rule info
        /// </summary>
        public RuleInfoViewModel RuleInfo
        {
            get { return this.ruleInfo; }
        }

        /// <summary>
        /// Gets the color for the recording status
        /// </summary>
        public SolidColorBrush BackGroundColor
        {
            // A new brush is created on every read.
            get { return new SolidColorBrush(RuleInfoViewModel.ColorForRuleType(this.RuleInfo)); }
        }

        /// <summary>
        /// The rule name
        /// </summary>
        public string RuleName
        {
            get { return this.Recording.RuleName; }
        }

        /// <summary>
        /// Gets the full rule description
        /// </summary>
        public string RuleInfoString
        {
            get
            {
                // A null RuleInfo falls back to the plain RuleName text from the DTO.
                if (this.RuleInfo == null)
                {
                    // If no rule info, just use the old rule info that is a string
                    return this.RuleName;
                }

                switch (this.RuleInfo.RuleType)
                {
                    case RuleType.Simple:
                        return this.RuleName;
                    case RuleType.Manual:
                        return Resources.RuleInfo_Manual;
                    case RuleType.Continuous:
                        return Resources.RuleInfo_Continuous;
                    case RuleType.MotionDetection:
                        return Resources.RuleInfo_MotionDetection;
                    case RuleType.External:
                        return Resources.RuleInfo_External;
                    case RuleType.Failover:
                        return Resources.RuleInfo_Failover;
                    default:
                        return Resources.RuleInfo_Unknown;
                }
            }
        }

        /// <summary>
        /// Recording's camera
        /// </summary>
        public MinimalCameraViewModel Camera
        {
            get { return camera; }
            set
            {
                if (camera != value)
                {
                    camera = value;
                    this.OnPropertiesChanged(() => this.Camera);
                }
            }
        }

        /// <summary>
        /// Flag indicating whether the recording is an ongoing recording or not
        /// </summary>
        public bool IsOngoing
        {
            get { return this.Recording.IsOngoing; }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the snapshot was a success or not
        /// </summary>
        public bool IsSnapshotSuccessful
        {
            get
            {
                return this.isSnapshotSuccessful;
            }

            set
            {
                if (this.isSnapshotSuccessful != value)
                {
                    this.isSnapshotSuccessful = value;
                    this.OnPropertiesChanged(() => this.IsSnapshotSuccessful);
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating that the snapshot could not be taken, because no decoder exist for this type of codec.
        /// </summary>
        public bool IsDecoderMissing
        {
            get
            {
                return this.isDecoderMissing;
            }

            set
            {
                if (this.isDecoderMissing != value)
                {
                    this.isDecoderMissing = value;
                    this.OnPropertiesChanged(() => this.IsDecoderMissing);
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the snapshot is being loaded
        /// </summary>
        public bool IsSnapshotLoading
        {
            get { return this.isSnapshotLoading; }

            set
            {
                if (this.isSnapshotLoading != value)
                {
                    this.isSnapshotLoading = value;
                    this.OnPropertiesChanged(() => this.IsSnapshotLoading);
                }
            }
        }

        /// <summary>
        /// Flag indicating whether the recording is locked from deletion or not
        /// </summary>
        public bool DeletionLock
        {
            get { return this.isLockedFromDeletion; }

            set
            {
                if (this.isLockedFromDeletion != value)
                {
                    this.isLockedFromDeletion = value;
                    this.OnPropertiesChanged(() => this.DeletionLock);
                }
            }
        }

        /// <summary>
        /// Gets the duration of the recording
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                var eTime = this.EndTime;
                // A MinValue at either end is taken as an unset time and gives a zero duration,
                // which is then shown as "-".
                if (eTime.Equals(DateTime.MinValue) || this.StartTime.Equals(DateTime.MinValue))
                {
                    return TimeSpan.Zero;
                }

                return this.EndTime - this.StartTime;
            }
        }

        /// <summary>
        /// Gets the duration as a string
        /// </summary>
        public string DurationString
        {
            get { return GetLocalizedTimeSpan(this.Duration); }
        }

        /// <summary>
        /// Gets or sets the snapshot bitmap
        /// </summary>
        public BitmapSource Snapshot
        {
            get { return Property(() => Snapshot); }
            set { Property(() => Snapshot, value); }
        }

        /// <summary>
        /// Gets the audio format
        /// </summary>
        public AudioFormatDto AudioFormat
        {
            get { return this.Recording.AudioFormat; }
        }

        /// <summary>
        /// Gets the video format
        /// </summary>
        public VideoFormatDto VideoFormat
        {
            get { return this.Recording.VideoFormat; }
        }

        /// <summary>
        /// Gets the target frame rate of the recording
        /// </summary>
        public double TargetFrameRate
        {
            get { return this.Recording.TargetFrameRate; }
        }

        /// <summary>
        /// Gets or sets the snapshot time
        /// </summary>
        public DateTime SnapshotTime
        {
            get { return snapshotTime; }
            // Raises no change notification, unlike the other setters.
            set { snapshotTime = value; }
        }

        /// <summary>
        /// Gets the server for this recording
        /// </summary>
        public ServerId ServerId
        {
            get { return (ServerId)Recording.ServerId; }
        }

        /// <summary>
        /// Sets the error bitmap indicating that no recording could be found for this time in the video archive
        /// </summary>
        public void SetErrorBitmap()
        {
            // Every snapshot update is posted to the UI thread at Background priority, so callers
            // can run on any thread.
            this.dispatcherService.DispatchOnUIThread(
                () =>
                {
                    this.Snapshot = null;
                    this.IsSnapshotSuccessful = false;
                    this.IsSnapshotLoading = false;
                },
                System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Sets the provided snapshot
        /// </summary>
        public void SetSnapshot(BitmapSource snapshot)
        {
            // Freezing makes the bitmap usable on the UI thread when it was created on another
            // one. A null snapshot throws here, before the dispatch.
            snapshot.Freeze();
            this.dispatcherService.DispatchOnUIThread(
                () =>
                {
                    this.Snapshot = snapshot;
                    this.IsSnapshotSuccessful = this.Snapshot != null;
                    this.IsSnapshotLoading = false;
                },
                System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Sets the snapshot that indicates that no decoder exist for the recorded codec.
        /// </summary>
        public void SetMissingDecoderBitmap()
        {
            this.dispatcherService.DispatchOnUIThread(
                () =>
                {
                    this.Snapshot = null;
                    this.IsSnapshotSuccessful = false;
                    this.IsDecoderMissing = true;
                    this.IsSnapshotLoading = false;
                },
                System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Make a copy of the current object.
        /// </summary>
        public object Clone()
        {
            // The clone uses the constructor that goes through ServiceLocator, so it gets the
            // located dispatcher, not this instance's one. isSnapshotLoading is not copied and
            // starts as true.
            RecordingViewModel clone = new RecordingViewModel(this.Recording);
            clone.camera = (MinimalCameraViewModel)this.Camera.Clone();
            // Copies the possibly clipped times, not the DTO's original start and stop.
            clone.endTime = this.EndTime;
            clone.startTime = this.StartTime;
            if (this.ruleInfo != null)
            {
                clone.ruleInfo = (RuleInfoViewModel)this.RuleInfo.Clone();
            }

            clone.isLockedFromDeletion = this.isLockedFromDeletion;
            clone.snapshotTime = this.snapshotTime;
            clone.isSnapshotSuccessful = this.isSnapshotSuccessful;
            if (this.Snapshot != null)
            {
                // Assigning Snapshot outside the dispatcher runs on the calling thread.
                clone.Snapshot = this.Snapshot.Clone();
            }

            clone.isDecoderMissing = this.isDecoderMissing;

            return clone;
        }

        /// <summary>
        /// Limits recording time to display time, so the export start times match the
        /// displayed time
        /// </summary>
        /// <param name="displayedTimeInterval">Displayed time interval</param>
        internal void LimitTime(DateTimeIntervalDO displayedTimeInterval)
        {
            // Used on clones so exported ranges match the visible window. For example, a start of
            // 09:55 with a window from 10:00 to 11:00 becomes 10:00.
            if (this.StartTime < displayedTimeInterval.StartTime)
            {
                this.StartTime = displayedTimeInterval.StartTime;
            }
            if (this.EndTime > displayedTimeInterval.EndTime)
            {
                this.EndTime = displayedTimeInterval.EndTime;
            }
        }

        /// <summary>
        /// Returns the localized string for a given timespan
        /// </summary>
        /// <param name="duration">Timespan instance</param>
        /// <returns>Timespan as string</returns>
        private static string GetLocalizedTimeSpan(TimeSpan duration)
        {
            // A zero duration, which includes an unset start or end, is shown as "-".
            if (duration.Equals(TimeSpan.Zero))
            {
                return "-";
            }

            StringBuilder builder = new StringBuilder();
            // Days, hours and minutes are appended only when nonzero, with singular or plural
            // resource texts.
            if (duration.Days == 1)
            {
                builder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneDay, duration.Days);
            }
            else if (duration.Days > 1)
            {
                builder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfDays, duration.Days);
            }
            if (duration.Hours == 1)
            {
                builder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneHour, duration.Hours);
            }
            else if (duration.Hours > 1)
            {
                builder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfHours, duration.Hours);
            }
            if (duration.Minutes == 1)
            {
                builder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneMinute, duration.Minutes);
            }
            else if (duration.Minutes > 1)
            {
                builder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfMinutes, duration.Minutes);
            }

            if (duration.TotalSeconds < 1)
            {
                // Below one second, the milliseconds are shown as a fraction rounded to 2 places.
                // For example, 250 ms gives 0.25 plus the Seconds text.
                Double seconds = Math.Round(0.001 * duration.Milliseconds, 2);
                if (seconds == 0.1)
                {
                    builder.Append(seconds + Resources.OneSecond);
                }
                else
                {
                    builder.Append(seconds + Resources.Seconds);
                }
            }
            else
            {
                // Milliseconds round the seconds to the nearest whole second. For example, 59.6 s
                // gives 60 and is not carried into minutes. A result of 0 appends nothing.
                int seconds = (int)Math.Round(duration.Seconds + 0.001 * duration.Milliseconds, 0);
                if (seconds == 1)
                {
                    builder.Append(seconds + Resources.OneSecond);
                }
                else if (seconds > 1)
                {
                    builder.Append(seconds + Resources.Seconds);
                }
            }
            return builder.ToString();
        }

    }
}
