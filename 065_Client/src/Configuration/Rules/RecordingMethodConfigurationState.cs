using Client.Configuration.Rules.Controls.RecordingSettings.ContinuousRecordingSettings;
using Client.Configuration.Rules.Controls.RecordingSettings.ManualRecordingSettings;
using Client.Configuration.Rules.Controls.RecordingSettings.MotionRecordingSettings;
using Client.Configuration.Rules.Controls.RecordingSettings.ObjectDetectionRecordSettings;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;
using Client.Configuration.Schedules.Models;

namespace Client.Configuration.Rules;

/// <summary>
/// The recording method page's settings as the user left them, read once from the four settings view models.
/// A null flag, -1 time or null selection means the selected cameras differ, and each camera keeps its own value.
/// </summary>
public class RecordingMethodConfigurationState
{
    public RecordingMethodConfigurationState(
        MotionRecordingSettingsViewModel motion,
        ContinuousRecordingSettingsViewModel continuous,
        ManualRecordingSettingsViewModel manual,
        ObjectDetectionRecordingSettingsViewModel objectDetection)
    {
        IsMotionEnabled = motion.RuleStateViewModel.IsRuleEnabled;
        MotionPrebufferTime = motion.PrebufferTime;
        MotionPostbufferTime = motion.PostbufferTime;
        SelectedMotionProfile = motion.SelectedProfile;
        SelectedMotionEventCategory = motion.EventCategorySettingViewModel.SelectedEventCategory;
        SelectedMotionSchedule = motion.ScheduleSettingViewModel.SelectedSchedule;
        MotionTriggerPeriodTime = motion.TriggerPeriodUpDownControlViewModel.TriggerPeriod;
        IsRaiseAlarmEnabled = motion.IsRaiseAlarm;
        IsMotionMobileNotificationEnabled = motion.IsMobileNotification;

        IsContinuousEnabled = continuous.RuleStateViewModel.IsRuleEnabled;
        SelectedContinuousProfile = continuous.SelectedProfile;
        SelectedContinuousSchedule = continuous.ScheduleSettingViewModel.SelectedSchedule;
        IsAverageBitrateEnabled = continuous.AverageBitrateViewModel.AverageBitrateEnabled;
        AverageBitrateStorage = continuous.AverageBitrateViewModel.AverageBitrateStorage;

        IsManualEnabled = manual.RuleStateViewModel.IsRuleEnabled;
        ManualPrebufferTime = manual.PrebufferTime;
        ManualPostbufferTime = manual.PostbufferTime;
        SelectedManualProfile = manual.SelectedProfile;
        SelectedManualEventCategory = manual.EventCategorySettingViewModel.SelectedEventCategory;
        ManualMaxDurationMinutes = manual.MaxDurationMinutes;
        CreateBookmarkOnRecord = manual.CreateBookmarkOnRecord;

        IsObjectDetectionEnabled = objectDetection.RuleStateViewModel.IsRuleEnabled;
        ObjectDetectionPrebufferTime = objectDetection.PrebufferTime;
        ObjectDetectionPostbufferTime = objectDetection.PostbufferTime;
        SelectedObjectDetectionProfile = objectDetection.SelectedProfile;
        SelectedObjectDetectionEventCategory = objectDetection.EventCategorySettingViewModel.SelectedEventCategory;
        SelectedObjectDetectionSchedule = objectDetection.ScheduleSettingViewModel.SelectedSchedule;
        ObjectDetectionTriggerPeriodTime = objectDetection.TriggerPeriodUpDownControlViewModel.TriggerPeriod;
        IsObjectDetectionRaiseAlarmEnabled = objectDetection.IsRaiseAlarm;
        IsObjectDetectionMobileNotificationEnabled = objectDetection.IsMobileNotification;
    }

    public bool? IsMotionEnabled { get; }
    public int MotionPrebufferTime { get; }
    public int MotionPostbufferTime { get; }
    public string SelectedMotionProfile { get; }
    public EventCategoryModel SelectedMotionEventCategory { get; }
    public ScheduleModel SelectedMotionSchedule { get; }
    public int MotionTriggerPeriodTime { get; }
    public bool? IsRaiseAlarmEnabled { get; }
    public bool? IsMotionMobileNotificationEnabled { get; }

    public bool? IsContinuousEnabled { get; }
    public string SelectedContinuousProfile { get; }
    public ScheduleModel SelectedContinuousSchedule { get; }
    public bool? IsAverageBitrateEnabled { get; }
    public int AverageBitrateStorage { get; }

    public bool? IsManualEnabled { get; }
    public int ManualPrebufferTime { get; }
    public int ManualPostbufferTime { get; }
    public string SelectedManualProfile { get; }
    public EventCategoryModel SelectedManualEventCategory { get; }
    public double ManualMaxDurationMinutes { get; }
    public bool? CreateBookmarkOnRecord { get; }

    public bool? IsObjectDetectionEnabled { get; }
    public int ObjectDetectionPrebufferTime { get; }
    public int ObjectDetectionPostbufferTime { get; }
    public string SelectedObjectDetectionProfile { get; }
    public EventCategoryModel SelectedObjectDetectionEventCategory { get; }
    public ScheduleModel SelectedObjectDetectionSchedule { get; }
    public int ObjectDetectionTriggerPeriodTime { get; }
    public bool? IsObjectDetectionRaiseAlarmEnabled { get; }
    public bool? IsObjectDetectionMobileNotificationEnabled { get; }
}
