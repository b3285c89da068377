/*
 * Wraps a recording DTO for display in a scheduled export list. It holds editable UTC start and
 * end times, the camera, the rule info and the snapshot loading state. The constructor copies the
 * times, camera and rule info out of the DTO once, while rule name, sequence id, audio, frame rate
 * and ongoing state are read live from the DTO. The time setters convert to UTC and notify both
 * the time and its formatted string, and LimitTime uses those setters when clamping to a displayed
 * interval. Duration and its localized text are derived from the two times, and Clone builds a
 * separate copy for editing.
 */
using Client.Configuration.Cameras.ScheduledExport.Data;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Extensions.System;
using Client.Common;
using Client.Common.Cameras;
using DtoDOConverter = Client.Common.Cameras.DtoDOConverter;
using Client.Common.Cameras.Data;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Properties;
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Server.ScheduledExport.Data
{
    /// <summary>
    ///     Model of a recording predetermined that fits a video export.
    /// </summary>
    public class RecordingViewModel : ViewModelBase, ICloneable
    {
        /// <summary>
        /// Set to true in the constructor; the IsSnapshotLoading setter is the only shown way to
        /// clear it.
        /// </summary>
        private bool isSnapshotLoading;

        /// <summary>
        ///     Start time for the video export.
        /// </summary>
        private DateTime startTime;
        /// <summary>
        /// Initialized from the recording's trigger time, not from its start time.
        /// </summary>
        private DateTime snapshotTime;
        private DateTime endTime;

        /// <summary>
        ///     Camera assigned to the recording.
        /// </summary>
        private MinimalCameraViewModel camera;

        /// <summary>
        ///     Model containing the rule information related to the video export.
        /// </summary>
        private RuleInfoViewModel ruleInfo;
        private bool isSnapshotSuccessful;

        /// <summary>
        /// Fields are assigned directly rather than through the setters, so the DTO times are kept
        /// as given, with no kind check, no UTC conversion and no change notifications.
        /// </summary>
        public RecordingViewModel(RecordingDto recording)
        {
            this.isSnapshotLoading = true;
            this.Recording = recording;
            this.startTime = recording.StartTime;
            this.snapshotTime = recording.TriggerTime;
            this.endTime = recording.StopTime;
            this.camera = DtoDOConverter.ConvertToCameraViewModel(recording.Camera);
            this.ruleInfo = DtoModelConverter.ConvertToRuleInfoViewModel(recording.RuleInfo);
        }

        /// <summary>
        /// The source DTO, kept so the live properties and Clone can read from it.
        /// </summary>
        public RecordingDto Recording { get; }

        /// <summary>
        ///     Gets or sets the start time for the video export.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime
        {
            get => startTime;
            set
            {
                // An unspecified kind fails the requirement; a local value is only logged here and
                // is converted below.
                Asserter.Requires(value.IsKindSpecified());
                if (value.Kind != DateTimeKind.Utc)
                {
                    Log.Info($"{value} is not UTC as expected");
                }
                if (startTime != value)
                {
                    // The field always holds UTC after a set; StartTimeString is notified too
                    // because it is formatted from this value.
                    startTime = value.ToUniversalTime();
                    OnPropertiesChanged(()=> StartTime);
                    OnPropertiesChanged(() => StartTimeString);
                }
            }
        }

        public string StartTimeString
        {
            get
            {
                // Converts the stored value for display and formats it with the current culture.
                return CommonGuiMethods.ConvertToLocalTime(StartTime).ToString(CultureInfo.CurrentCulture);
            }
        }

        public DateTime EndTime
        {
            get => endTime;
            set
            {
                // Unlike StartTime, a non-UTC end time is not logged, only converted.
                Asserter.Requires(value.IsKindSpecified());
                if (endTime != value)
                {
                    endTime = value.ToUniversalTime();
                    OnPropertiesChanged(() => EndTime);
                    OnPropertiesChanged(() => EndTimeString);
                }
            }
        }

        public string EndTimeString
        {
            get
            {
                // An ongoing recording has no final end, so the localized ongoing label replaces
                // the time.
                if (!this.IsOngoing)
                {
                    return CommonGuiMethods.ConvertToLocalTime(EndTime).ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    return Resources.Recordings_Ongoing;
                }
            }
        }

        /// <summary>
        ///     Position of the video export in a sorted collection.
        /// </summary>
        public int SequenceId { get => this.Recording.SequenceId; }

        /// <summary>
        ///     Gets the <see cref="Configuration.Rules.RuleHandling.Data.RuleInfoViewModel" /> of this instance.
        /// </summary>
        public RuleInfoViewModel RuleInfo => this.ruleInfo;

        /// <summary>
        /// Creates a new brush on each read, using the color chosen for the rule info.
        /// </summary>
        public SolidColorBrush BackGroundColor => new SolidColorBrush(RuleInfoViewModel.ColorForRuleType(this.RuleInfo));

        public string RuleName => this.Recording.RuleName;

        public string RuleInfoString
        {
            get
            {
                // Without rule info, the DTO's rule name is the only label available.
                if (RuleInfo == null)
                {
                    return RuleName;
                }

                switch (RuleInfo.RuleType)
                {
                    // Only rule-triggered recordings show their rule name; the other listed types
                    // show a fixed localized label, and any unlisted type shows Unknown.
                    case RuleType.Rule:
                        return RuleName;
                    case RuleType.Manual:
                        return Resources.Manual;
                    case RuleType.Continuous:
                        return Resources.Continuous;
                    case RuleType.MotionDetection:
                        return Resources.MotionDetection;
                    case RuleType.External:
                        return Resources.External;
                    case RuleType.Failover:
                        return Resources.Failover;
                    default:
                        return Resources.Unknown;
                }
            }
        }

        /// <summary>
        ///     Gets or sets the <see cref="MinimalCameraViewModel" /> of this instance.
        /// </summary>
        public MinimalCameraViewModel Camera
        {
            get => camera;
            set
            {
                if (camera != value)
                {
                    camera = value;
                    OnPropertiesChanged(() => Camera);
                }
            }
        }

        public bool IsOngoing => this.Recording.IsOngoing;

        public bool IsSnapshotSuccessful
        {
            get => isSnapshotSuccessful;
            set
            {
                if (isSnapshotSuccessful != value)
                {
                    isSnapshotSuccessful = value;
                    OnPropertiesChanged(() => IsSnapshotSuccessful);
                }
            }
        }

        public bool IsSnapshotLoading 
        {
            get => isSnapshotLoading;
            set
            {
                if (isSnapshotLoading != value)
                {
                    isSnapshotLoading = value;
                    OnPropertiesChanged(() => IsSnapshotLoading);
                }
            }
        }

        public TimeSpan Duration
        {
            get
            {
                // A default(DateTime) on either end is treated as unset and yields zero, which
                // GetLocalizedTimeSpan shows as a dash. For example, 10:00:00 to 10:01:30 gives 1
                // minute 30 seconds.
                if (EndTime.Equals(default(DateTime)) || StartTime.Equals(default(DateTime)))
                {
                    return TimeSpan.Zero;
                }

                return EndTime - StartTime;
            }
        }

        /// <summary>
        ///     Gets a string representation of the duration of the video export.
        /// </summary>
        public string DurationString => GetLocalizedTimeSpan(Duration);

        /// <summary>
        ///     Gets or sets the snapshot for this video export. Used for GUI.
        /// </summary>
        public BitmapSource Snapshot
        {
            // Stored through the base class Property helper instead of a backing field.
            get => Property(() => Snapshot);
            set => Property(() => Snapshot, value);
        }

        public bool HasAudio => Recording.HasAudio;

        /// <summary>
        ///     Frame rate of the recording.
        /// </summary>
        public double TargetFrameRate => Recording.TargetFrameRate;

        public DateTime SnapshotTime
        {
            get => snapshotTime;
            // Plain assignment with no change notification.
            set => snapshotTime = value;
        }

        /// <summary>
        /// Reads ServerId through the recording's Dto base type and casts it to the client
        /// communication server id.
        /// </summary>
        public Telvonex.ClientCommunication.Servers.ServerId ServerId => (Telvonex.ClientCommunication.Servers.ServerId)((WindowsClientApi.Common.Dto)Recording).ServerId;

        public object Clone()
        {
            // Starts from a fresh instance over the same DTO, then overwrites its fields with this
            // instance's current values. isSnapshotLoading is not copied, so the clone starts with
            // it true.
            var clone = new RecordingViewModel(Recording);
            clone.camera = (MinimalCameraViewModel)Camera.Clone();
            clone.endTime = this.EndTime;
            clone.startTime = this.StartTime;
            if (ruleInfo != null)
            {
                // Rule info is cloned only when present; otherwise the clone keeps what its
                // constructor converted from the DTO.
                clone.ruleInfo = (RuleInfoViewModel)RuleInfo.Clone();
            }
            clone.snapshotTime = this.snapshotTime;
            clone.isSnapshotSuccessful = this.isSnapshotSuccessful;
            if (Snapshot != null)
            {
                // The bitmap is cloned and assigned through the setter, so the copy holds its own
                // bitmap object.
                clone.Snapshot = Snapshot.Clone();
            }
            return clone;
        }

        /// <summary>
        /// Clamps the times into the displayed interval through the setters, so values are
        /// converted to UTC and notifications fire. For example, a 07:30 to 12:30 recording limited
        /// to 08:00 to 12:00 becomes 08:00 to 12:00, while a recording fully inside the interval is
        /// unchanged.
        /// </summary>
        internal void LimitTime(DateTimeIntervalDO displayedTimeInterval)
        {
            if (StartTime < displayedTimeInterval.StartTime)
            {
                this.StartTime = displayedTimeInterval.StartTime;
            }
            if (this.EndTime > displayedTimeInterval.EndTime)
            {
                this.EndTime = displayedTimeInterval.EndTime;
            }
        }

        /// <summary>
        ///     Gets a formatted and localized string representation of a specified period of time.
        /// </summary>
        /// <param name="duration">Period to be printed.</param>
        /// <returns>Returns a localized and readable string.</returns>
        private static string GetLocalizedTimeSpan(TimeSpan duration)
        {
            // A zero duration, including the unset case from Duration, is shown as a dash.
            if (duration.Equals(TimeSpan.Zero))
            {
                return "-";
            }

            var stringBuilder = new StringBuilder();
            // Each unit uses a singular resource for a count of one and a plural resource above
            // one, and a zero count adds nothing. The count is passed as the format argument.
            if (duration.Days == 1)
            {
                stringBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneDay, duration.Days);
            }
            else if (duration.Days > 1)
            {
                stringBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfDays, duration.Days);
            }

            if (duration.Hours == 1)
            {
                stringBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneHour, duration.Hours);
            }
            else if (duration.Hours > 1)
            {
                stringBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.NumberOfHours, duration.Hours);
            }

            if (duration.Minutes == 1)
            {
                stringBuilder.AppendFormat(CultureInfo.CurrentCulture, Resources.OneMinute, duration.Minutes);
            }
            else if (duration.Minutes > 1)
            {
                stringBuilder.AppendFormat(
                    CultureInfo.CurrentCulture,
                    Resources.NumberOfMinutes,
                    duration.Minutes);
            }

            // Below one second, the milliseconds are shown as a fraction of a second rounded to
            // two places. For example, 250 ms becomes 0.25 followed by the seconds text.
            if (duration.TotalSeconds < 1)
            {
                var milliseconds = Math.Round(0.001 * duration.Milliseconds, 2);
                if (milliseconds == 0.1)
                {
                    stringBuilder.Append(milliseconds + Resources.OneSecond);
                }
                else
                {
                    stringBuilder.Append(milliseconds + Resources.Seconds);
                }
            }
            else
            {
                // Milliseconds are folded into the seconds before rounding, so 4.6 s shows as 5.
                // Math.Round uses banker's rounding by default, so 2.5 s shows as 2.
                var seconds = (int)Math.Round(duration.Seconds + 0.001 * duration.Milliseconds, 0);
                if (seconds == 1)
                {
                    stringBuilder.Append(seconds + Resources.OneSecond);
                }
                else if (seconds > 1)
                {
                    stringBuilder.Append(seconds + Resources.Seconds);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
