/*
 * Wraps a recording DTO for display in scheduled export lists. It copies the DTO's start, stop and
 * trigger times into its own fields and converts its camera and rule info into view models. Times
 * are kept in UTC and shown in local time, and Duration and DurationString are computed from the
 * current start and end. LimitTime clips those times to a displayed interval through the notifying
 * setters, and Clone builds an independent copy that still shares the same DTO.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using AcsCore;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.Extensions.System;
using Client.Common;
using Client.Common.Cameras;
using DtoDOConverter = Client.Common.Cameras.DtoDOConverter;
using Client.Common.Cameras.Data;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Properties;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.Services.RuleHandling;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Client.Configuration.Cameras.ScheduledExport.Data;

namespace Client.Configuration.Scheduling.Export.Data
{
    /// <summary>
    /// DataObject for a RecordingViewModel.
    /// </summary>
    public class RecordingViewModel : ViewModelBase, ICloneable
    {
        /// <summary>
        /// Set to true in the constructor so the item counts as loading until the snapshot load
        /// result is set.
        /// </summary>
        private bool isSnapshotLoading;
        private DateTime startTime;
        /// <summary>
        /// Initialized from the DTO's trigger time.
        /// </summary>
        private DateTime snapshotTime;
        private DateTime endTime;
        private MinimalCameraViewModel camera;
        private RuleInfoViewModel ruleInfo;
        private bool isSnapshotSuccessful;
        /// <summary>
        /// Constructor
        /// </summary>
        public RecordingViewModel(RecordingDto recording)
        {
            isSnapshotLoading = true;
            Recording = recording;
            startTime = recording.StartTime;
            snapshotTime = recording.TriggerTime;
            endTime = recording.StopTime;
            camera = DtoDOConverter.ConvertToCameraViewModel(recording.Camera);
            ruleInfo = DtoModelConverter.ConvertToRuleInfoViewModel(recording.RuleInfo);
        }
        /// <summary>
        /// Recording dto
        /// </summary>
        public RecordingDto Recording { get; }
        /// <summary>
        /// Gets and sets the start time
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }

            set
            {
                // A DateTime with Unspecified kind fails this assertion. Local values are accepted
                // and logged, then stored after conversion to UTC.
                Asserter.Requires(value.IsKindSpecified());
                if (value.Kind != DateTimeKind.Utc)
                {
                    Log.Info($"{value} is not UTC as expected");
                }

                // Start and StartTimeString are raised together because the string is derived from
                // StartTime.
                if (startTime.Equals(value) == false)
                {
                    startTime = value.ToUniversalTime();
                    OnPropertiesChanged(() => StartTime);
                    OnPropertiesChanged(() => StartTimeString);
                }
            }
        }

        /// <summary>
        /// Gets the start time to string.
        /// </summary>
        public string StartTimeString => CommonGuiMethods.ConvertToLocalTime(StartTime).ToString(CultureInfo.CurrentCulture);

        /// <summary>
        /// Gets and sets the end time
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return endTime;
            }

            set
            {
                // The same kind check applies here as for StartTime, but without logging; a Local
                // end time is converted to UTC when stored.
                Asserter.Requires(value.IsKindSpecified());
                if (endTime.Equals(value) == false)
                {
                    endTime = value.ToUniversalTime();

                    OnPropertiesChanged(() => EndTime);
                    OnPropertiesChanged(() => EndTimeString);
                }
            }
        }

        /// <summary>
        /// Gets the end time as string
        /// </summary>
        public string EndTimeString => IsOngoing ? Resources.Recordings_Ongoing : CommonGuiMethods.ConvertToLocalTime(EndTime).ToString(CultureInfo.CurrentCulture);
        /// <summary>
        /// Gets the sequence id
        /// </summary>
        public int SequenceId => Recording.SequenceId;

        /// <summary>
        /// Gets the rule info
        /// </summary>
        public RuleInfoViewModel RuleInfo => ruleInfo;

        /// <summary>
        /// Gets the background color of the item
        /// </summary>
        public SolidColorBrush BackGroundColor => new SolidColorBrush(RuleInfoViewModel.ColorForRuleType(RuleInfo));

        /// <summary>
        /// Gets the camera rule name
        /// </summary>
        public string RuleName => Recording.RuleName;

        /// <summary>
        /// Gets the rule info as string
        /// </summary>
        public string RuleInfoString
        {
            get
            {
                // Without rule info, the recording's own rule name is used.
                if (RuleInfo == null)
                {
                    return RuleName;
                }

                switch (RuleInfo.RuleType)
                {
                    // Only motion detection rules show the rule name; the other listed types map
                    // to a fixed label, and any other type falls through to Unknown.
                    case RuleType.MotionDetection:
                        return RuleName;

                    case RuleType.Manual:
                        return Resources.Manual;

                    case RuleType.Continuous:
                        return Resources.Continuous;

                    case RuleType.MotionDetectionEvent:
                        return Resources.MotionDetection;

                    case RuleType.External:
                        return Resources.External;

                    case RuleType.Failover:
                        return Resources.Failover;
                }

                return Resources.Unknown;
            }
        }

        /// <summary>
        /// Gets or sets the camera
        /// </summary>
        public MinimalCameraViewModel Camera
        {
            get
            {
                return camera;
            }
            set
            {
                if (camera != value)
                {
                    camera = value;
                    OnPropertiesChanged(() => Camera);
                }
            }
        }

        /// <summary>
        /// Is ongoing
        /// </summary>
        public bool IsOngoing => Recording.IsOngoing;

        /// <summary>
        /// Is the snapshot successfull
        /// </summary>
        public bool IsSnapshotSuccessful
        {
            get
            {
                return isSnapshotSuccessful;
            }
            set
            {
                if (isSnapshotSuccessful != value)
                {
                    isSnapshotSuccessful = value;
                    OnPropertiesChanged(() => IsSnapshotSuccessful);
                }
            }
        }

        /// <summary>
        /// Is the snapshot is loading
        /// </summary>
        public bool IsSnapshotLoading
        {
            get
            {
                return isSnapshotLoading;
            }
            set
            {
                if (isSnapshotLoading != value)
                {
                    isSnapshotLoading = value;
                    OnPropertiesChanged(() => IsSnapshotLoading);
                }
            }
        }

        /// <summary>
        /// The time between start and end
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                // If either end of the interval is unset (DateTime.MinValue), the duration is
                // zero, which DurationString shows as "-".
                if (EndTime.Equals(DateTime.MinValue) || StartTime.Equals(DateTime.MinValue))
                {
                    return TimeSpan.Zero;
                }
                return (EndTime - StartTime);
            }
        }

        /// <summary>
        /// The time between start and end
        /// </summary>
        public string DurationString { get { return GetLocalizedTimeSpan(Duration); } }

        /// <summary>
        /// Gets or sets the snapshot
        /// </summary>
        public BitmapSource Snapshot { get => Get<BitmapSource>(); set => Set(value); }

        /// <summary>
        /// Gets whether or not the recording contains audio data.
        /// </summary>
        public bool HasAudio => Recording.HasAudio;

        public double TargetFrameRate => Recording.TargetFrameRate;

        /// <summary>
        /// Gets and sets the snapshot time
        /// </summary>
        public DateTime SnapshotTime
        {
            get { return snapshotTime; }
            // This is a plain field assignment, so bindings are not notified of the change.
            set { snapshotTime = value; }
        }
        /// <summary>
        /// Gets the server id
        /// </summary>
        public ServerId ServerId => Recording.ServerId;
        /// <summary>
        /// Creates a clone
        /// </summary>
        public object Clone()
        {
            // The clone shares the same DTO instance, so SequenceId, RuleName, IsOngoing and the
            // other DTO-backed values read the same object. The constructor resets
            // IsSnapshotLoading to true, and that value is not copied from this instance.
            var recordingVM = new RecordingViewModel(Recording);

            // The camera and rule info are cloned rather than shared. The times are copied from
            // the current values, which may differ from the DTO after LimitTime.
            recordingVM.camera = (MinimalCameraViewModel) Camera.Clone();
            recordingVM.endTime = EndTime;
            recordingVM.startTime = StartTime;

            if (ruleInfo != null)
            {
                recordingVM.ruleInfo = (RuleInfoViewModel) RuleInfo.Clone();
            }
            recordingVM.snapshotTime = snapshotTime;
            recordingVM.isSnapshotSuccessful = isSnapshotSuccessful;
            if (Snapshot != null)
            {
                // The bitmap is cloned so that the copy holds its own image instance.
                recordingVM.Snapshot = Snapshot.Clone();
            }
            return recordingVM;
        }

        /// <summary>
        /// Clips the recording to the displayed interval through the setters, so change
        /// notifications fire. For example, with a start of 09:50, an end of 10:20 and an interval
        /// of 10:00 to 11:00, the result is 10:00 to 10:20.
        /// </summary>
        internal void LimitTime(DateTimeIntervalDO displayedTimeInterval)
        {
            if (StartTime < displayedTimeInterval.StartTime)
            {
                StartTime = displayedTimeInterval.StartTime;
            }

            if (EndTime > displayedTimeInterval.EndTime)
            {
                EndTime = displayedTimeInterval.EndTime;
            }
        }

        /// <summary>
        /// Builds the text from each nonzero part in order: days, hours, minutes, then seconds. A
        /// value of exactly 1 uses the singular resource, and a zero part is skipped.
        /// </summary>
        private static string GetLocalizedTimeSpan(TimeSpan duration)
        {
            if (duration.Equals(TimeSpan.Zero))
            {
                return "-";
            }

            var durationBuilder = new StringBuilder();

            if (duration.Days == 1)
            {
                durationBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneDay, duration.Days);
            }
            else if (duration.Days > 1)
            {
                durationBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfDays, duration.Days);
            }

            if (duration.Hours == 1)
            {
                durationBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneHour, duration.Hours);
            }
            else if (duration.Hours > 1)
            {
                durationBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfHours, duration.Hours);
            }

            if (duration.Minutes == 1)
            {
                durationBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneMinute, duration.Minutes);
            }
            else if (duration.Minutes > 1)
            {
                durationBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfMinutes, duration.Minutes);
            }

            // Below one second, the milliseconds are shown as a fraction of a second rounded to
            // two decimals. For example, 250 ms gives 0.25 followed by the plural seconds label.
            if (duration.TotalSeconds < 1)
            {
                double milliSeconds = Math.Round((0.001 * duration.Milliseconds), 2);
                if (milliSeconds == 0.1)
                {
                    durationBuilder.Append(milliSeconds + Resources.OneSecond);
                }
                else
                {
                    durationBuilder.Append(milliSeconds + Resources.Seconds);
                }
            }
            else
            {
                // Math.Round rounds halves to even. So 1 d 2 h 0 min 3.6 s gives the one-day
                // label, the hours label for 2, and 4 seconds, while 2.5 s rounds to 2. A seconds
                // part that rounds to 0 is omitted.
                int seconds = (int)Math.Round(duration.Seconds + (0.001 * duration.Milliseconds), 0);
                if (seconds == 1)
                {
                    durationBuilder.Append(seconds + Resources.OneSecond);
                }
                else if (seconds > 1)
                {
                    durationBuilder.Append(seconds + Resources.Seconds);
                }
            }

            return durationBuilder.ToString();
        }
    }
}
