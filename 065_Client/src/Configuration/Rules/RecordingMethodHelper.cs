/*
 * Reduces a selection of rules, record actions or camera records to one shared value each, and
 * turns edited form values back into rules and average-bitrate updates. The GetCommon methods
 * return true, false or a number when every item agrees, and null or -1 when they differ or data
 * is missing. The GetNew rule builders clone a camera's current rule for one recording method and
 * overwrite only the fields whose new value is set, so a null or -1 from the GetCommon side means
 * keep the cloned value. Profile names are turned into a QualityLevel by searching the display
 * string for localized resource texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Schedules.Models;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Rules;

internal static class RecordingMethodHelper
{
    /// <summary>
    /// Storage value used when exactly one camera is shown with no shared value, and by
    /// GetAverageBitrateUpdates when neither the new settings nor the camera's own average bitrate
    /// carry one.
    /// </summary>
    public const int DefaultAbrMaxStorageSpace = 999;

    /// <summary>
    /// Three-state result: true only if every rule is non-null and has an alarm action, false only
    /// if every rule has a non-null action list without one, otherwise null. For example, one rule
    /// with an alarm and one without gives null. An empty sequence gives true, because All holds
    /// for no items.
    /// </summary>
    public static bool? GetCommonIsRaiseAlarmEnabled(IEnumerable<RuleModel> ruleModels)
    {
        if (ruleModels.All(r => r?.Actions?.Any(a => a is AlarmActionModel) ?? false))
        {
            return true;
        }

        // The lifted comparison yields null rather than false for a null rule or null Actions, so
        // such a rule blocks the false result and the method falls through to null.
        if (ruleModels.All(r => r?.Actions?.Any(a => a is AlarmActionModel) == false))
        {
            return false;
        }

        return null;
    }

    /// <summary>
    /// Same three-state rule as the alarm check, applied to the mobile app notification action; a
    /// null rule or action list also leads to null.
    /// </summary>
    public static bool? GetCommonIsMobileNotificationEnabled(IEnumerable<RuleModel> ruleModels)
    {
        if (ruleModels.All(r => r?.Actions?.Any(a => a is MobileAppNotificationActionModel) ?? false))
        {
            return true;
        }

        if (ruleModels.All(r => r?.Actions?.Any(a => a is MobileAppNotificationActionModel) == false))
        {
            return false;
        }

        return null;
    }

    /// <summary>
    /// Cameras without average bitrate support are filtered out before both checks and do not
    /// affect the result. A supporting camera whose AverageBitrate is null counts as disabled. If
    /// no camera supports it, the filtered set is empty and the result is true.
    /// </summary>
    public static bool? GetCommonIsAverageBitrateEnabled(IEnumerable<CameraRecordModel> recordModels)
    {
        if (recordModels.Where(SupportsAverageBitrate).All(r => r.AverageBitrate?.IsEnabled ?? false))
        {
            return true;
        }

        if (recordModels.Where(SupportsAverageBitrate).All(r => !(r.AverageBitrate?.IsEnabled ?? false)))
        {
            return false;
        }

        return null;
    }

    /// <summary>
    /// The reference value is the first supporting camera's capability, nulls included, so [null,
    /// 5000] gives null, [5000, 5000] gives 5000 and [5000, 4000] gives null. No supporting camera
    /// also gives null.
    /// </summary>
    public static int? GetCommonMaxAverageBitrate(IEnumerable<CameraRecordModel> cameraRecordModels)
    {
        var commonMaxAverageBitrates = cameraRecordModels.Where(SupportsAverageBitrate)
            .Select(c => c.MediaProfileConfigurationsDto?.VideoCapabilities?.MaxAverageBitrate).ToArray();
        var maxAverageBitrate = commonMaxAverageBitrates.FirstOrDefault();
        var hasCommonValue = maxAverageBitrate != null &&
                             commonMaxAverageBitrates.All(r => r == maxAverageBitrate);

        return hasCommonValue ? maxAverageBitrate : null;
    }

    /// <summary>
    /// Only cameras that support average bitrate are considered. The reference skips nulls, but All
    /// still compares every entry, so any null retention time makes the result null: [null, 7 days]
    /// picks 7 days and then fails on the null.
    /// </summary>
    public static TimeSpan? GetCommonRetentionTime(IReadOnlyList<CameraRecordModel> cameraRecordModels)
    {
        var commonRetentionTimes = cameraRecordModels.Where(SupportsAverageBitrate)
            .Select(c => c.RecordingInformation.RetentionTime).ToArray();
        var retentionTime = commonRetentionTimes.FirstOrDefault(a => a != null);
        var hasCommonValue = retentionTime != null && commonRetentionTimes.All(r => r == retentionTime);

        return hasCommonValue ? retentionTime : null;
    }

    /// <summary>
    /// Returns the shared MaxStorageSpace of supporting cameras; otherwise the default when the
    /// whole list, supporting or not, has exactly one camera, else -1. For example, two cameras
    /// with 500 and 800 give -1, while one camera with no average bitrate data gives 999.
    /// </summary>
    public static int GetCommonAverageBitrateStorage(IReadOnlyList<CameraRecordModel> cameraRecordModels)
    {
        var commonAverageBitrates = cameraRecordModels.Where(SupportsAverageBitrate)
            .Select(c => c.AverageBitrate).ToArray();
        var maxStorage = commonAverageBitrates.FirstOrDefault(a => a != null)?.MaxStorageSpace;
        var hasCommonValue = maxStorage != null && commonAverageBitrates.All(r => r?.MaxStorageSpace == maxStorage);

        return hasCommonValue ? maxStorage.Value : cameraRecordModels.Count == 1 ? DefaultAbrMaxStorageSpace : -1;
    }

    /// <summary>
    /// Each rule contributes its first trigger of type TTrigger, or null when it has none, so any
    /// rule lacking that trigger makes the result -1. Hysteresis is truncated to whole seconds:
    /// 30.7 s and 30.2 s both give 30. The -1 is what GetNewTriggerTime treats as keep.
    /// </summary>
    public static int GetCommonTriggerPeriodTime<TTrigger>(IEnumerable<RuleModel> ruleModels)
        where TTrigger : TriggerModel, IHysteresisTriggerModel
    {
        var triggers = ruleModels.Select(r => r?.Triggers?.FirstOrDefault(t => t is TTrigger) as TTrigger).ToList();

        var triggerModel = triggers.FirstOrDefault(t => t != null);
        var triggerTime = (int?)triggerModel?.Hysteresis.TotalSeconds;
        if (triggers.All(t => (int?)t?.Hysteresis.TotalSeconds == triggerTime) && triggerTime != null)
        {
            return triggerTime.Value;
        }

        return -1;
    }

    /// <summary>
    /// Three-state result over the rules' IsEnabled: true when all are enabled, false when all are
    /// disabled, otherwise null; a null rule blocks both true and false.
    /// </summary>
    public static bool? GetCommonIsEnabled(IReadOnlyList<RuleModel> ruleModels, RecordingMethodType type)
    {
        if (ruleModels.All(r => r?.IsEnabled ?? false))
        {
            return true;
        }

        if (ruleModels.All(r => r?.IsEnabled == false))
        {
            return false;
        }

        return null;
    }

    /// <summary>
    /// The reference comes from the first non-null action, truncated to whole seconds (5.9 s
    /// becomes 5). A null action in the list compares as null and forces -1, as does a list with no
    /// actions.
    /// </summary>
    public static int GetCommonPostbufferTime(IEnumerable<RecordActionModel> recordActionModels)
    {
        var postbuffer = (int?)recordActionModels.FirstOrDefault(a => a != null)?.PostBuffer.TotalSeconds;
        if (recordActionModels.All(r => (int?)r?.PostBuffer.TotalSeconds == postbuffer) && postbuffer != null)
        {
            return postbuffer.Value;
        }

        return -1;
    }

    /// <summary>
    /// Same comparison as the postbuffer, applied to PreBuffer; -1 signals mixed or missing values
    /// and is read back by GetNewPrebufferTime as keep.
    /// </summary>
    public static int GetCommonPrebufferTime(IEnumerable<RecordActionModel> recordActionModels)
    {
        var prebuffer = (int?)recordActionModels.FirstOrDefault(a => a != null)?.PreBuffer.TotalSeconds;
        if (recordActionModels.All(r => (int?)r?.PreBuffer.TotalSeconds == prebuffer) && prebuffer != null)
        {
            return prebuffer.Value;
        }

        return -1;
    }

    /// <summary>
    /// Minutes are compared as exact doubles without truncation, so 1.5 and 1.5 match but 1.5 and
    /// 1.50001 give -1.
    /// </summary>
    public static double GetCommonMaxDurationMinutes(IEnumerable<RecordActionModel> recordActionModels)
    {
        var maxDuration = recordActionModels.FirstOrDefault(a => a != null)?.MaxDuration.TotalMinutes;
        if (recordActionModels.All(r => r?.MaxDuration.TotalMinutes == maxDuration) && maxDuration != null)
        {
            return maxDuration.Value;
        }

        return -1;
    }

    /// <summary>
    /// A list with no non-null action returns false, not null. Otherwise a null action or a
    /// differing flag leads to null, the mixed state.
    /// </summary>
    public static bool? GetCommonCreateBookmarkOnRecord(IEnumerable<RecordActionModel> recordActionModels)
    {
        var createBookmarkOnRecord = recordActionModels.FirstOrDefault(a => a != null)?.CreateBookmarkOnRecord;
        if (createBookmarkOnRecord == null)
        {
            return false;
        }

        if (recordActionModels.All(r => r?.CreateBookmarkOnRecord == createBookmarkOnRecord))
        {
            return createBookmarkOnRecord.Value;
        }

        return null;
    }

    /// <summary>
    /// The projection is lazy, so an unsupported type throws only when the result is enumerated.
    /// </summary>
    public static IEnumerable<RuleModel> GetRuleModels(
        IEnumerable<RecordingInformation> recordingInformations, RecordingMethodType type) =>
        recordingInformations.Select(r => GetRuleModel(r, type));

    /// <summary>
    /// Returns the rule property's value directly without cloning it, unlike the GetNew builders;
    /// any type not listed throws ArgumentOutOfRangeException.
    /// </summary>
    public static RuleModel GetRuleModel(RecordingInformation recordingInformation, RecordingMethodType type)
    {
        var recordMethod = type switch
        {
            RecordingMethodType.Motion => recordingInformation.MotionDetectionRecordSetting,
            RecordingMethodType.Continuous => recordingInformation.ContinuousRecordSetting,
            RecordingMethodType.Manual => recordingInformation.ManualRecordSetting,
            RecordingMethodType.ObjectDetection => recordingInformation.ObjectDetectionRecordSetting,
            _ => throw new ArgumentOutOfRangeException(nameof(type))
        };
        return recordMethod;
    }

    /// <summary>
    /// Works on a clone, so the camera's stored rule is not changed here, and returns null when the
    /// camera has no motion rule. Raise-alarm and notification flags read the clone's current
    /// actions before HandleRaiseAlarm and HandleMobileNotification receive them, so a null setting
    /// keeps what the rule already had.
    /// </summary>
    public static RuleModel GetNewMotionRule(RecordingMethodConfigurationState newSettings,
        CameraRecordModel camera, IEnumerable<ScheduleModel> schedules)
    {
        if (camera.RecordingInformation.MotionDetectionRecordSetting?.Clone() is not RuleModel model)
        {
            return null;
        }

        model.IsEnabled = GetNewIsRuleEnabled(newSettings.IsMotionEnabled, model);

        // record action
        if (model.Actions.FirstOrDefault(action => action is RecordActionModel) is RecordActionModel
            recordActionModel)
        {
            // Camera id and name are written on the record action for motion and object detection
            // rules only; the continuous and manual builders leave them as cloned.
            recordActionModel.CameraId = camera.Camera.Id;
            recordActionModel.CameraName = camera.Camera.Name;
            recordActionModel.PreBuffer = GetNewPrebufferTime(newSettings.MotionPrebufferTime, recordActionModel);
            recordActionModel.PostBuffer = GetNewPostbufferTime(newSettings.MotionPostbufferTime, recordActionModel);
            recordActionModel.QualityLevel =
                GetNewQualityLevel(newSettings.SelectedMotionProfile, recordActionModel,
                    camera.MediaProfileContainer);
            recordActionModel.EventCategoryId = GetNewEventCategoryId(newSettings.SelectedMotionEventCategory,
                recordActionModel);
        }

        // schedule
        model.Schedule = GetNewSchedule(newSettings.SelectedMotionSchedule, model, schedules);

        // detection time
        if (model.Triggers?.FirstOrDefault(t => t is MotionDetectionTriggerModel) is
                MotionDetectionTriggerModel triggerModel)
        {
            // A MotionPeriod of -1 keeps the clone's hysteresis; any other value is used as
            // seconds.
            triggerModel.Hysteresis = GetNewTriggerTime(newSettings.MotionTriggerPeriodTime, triggerModel);
        }

        // raise alarm
        model.HandleRaiseAlarm(GetNewRaiseAlarm(newSettings.IsRaiseAlarmEnabled, model), "MotionDetection",
            "Motion detection");

        // mobile notification
        model.HandleMobileNotification(GetNewMobileNotification(newSettings.IsMotionMobileNotificationEnabled, model),
            camera.Camera.Id, "Motion detection");


        return model;
    }

    /// <summary>
    /// Only the enabled flag, the record action's quality level and the schedule are updated;
    /// buffers, triggers, alarms and notifications are left as cloned.
    /// </summary>
    public static RuleModel GetNewContinuousRule(RecordingMethodConfigurationState newSettings,
        CameraRecordModel camera, IEnumerable<ScheduleModel> schedules)
    {
        if (camera.RecordingInformation.ContinuousRecordSetting?.Clone() is not RuleModel model)
        {
            return null;
        }

        model.IsEnabled = GetNewIsRuleEnabled(newSettings.IsContinuousEnabled, model);

        if (model.Actions.FirstOrDefault(action => action is RecordActionModel) is RecordActionModel
            recordActionModel)
        {
            recordActionModel.QualityLevel =
                GetNewQualityLevel(newSettings.SelectedContinuousProfile, recordActionModel,
                    camera.MediaProfileContainer);
        }

        // schedule
        model.Schedule = GetNewSchedule(newSettings.SelectedContinuousSchedule, model, schedules);

        return model;
    }

    /// <summary>
    /// Takes no schedule list, so the manual rule's schedule is left as cloned; it is the only
    /// builder that sets the bookmark flag and maximum duration.
    /// </summary>
    public static RuleModel GetNewManualRule(RecordingMethodConfigurationState newSettings,
        CameraRecordModel camera)
    {
        if (camera.RecordingInformation.ManualRecordSetting?.Clone() is not RuleModel model)
        {
            return null;
        }

        model.IsEnabled = GetNewIsRuleEnabled(newSettings.IsManualEnabled, model);

        if (model.Actions.FirstOrDefault(action => action is RecordActionModel) is RecordActionModel
            recordActionModel)
        {
            recordActionModel.PreBuffer = GetNewPrebufferTime(newSettings.ManualPrebufferTime, recordActionModel);
            recordActionModel.PostBuffer = GetNewPostbufferTime(newSettings.ManualPostbufferTime, recordActionModel);
            recordActionModel.QualityLevel =
                GetNewQualityLevel(newSettings.SelectedManualProfile, recordActionModel, camera.MediaProfileContainer);
            recordActionModel.CreateBookmarkOnRecord = GetNewCreateBookmarkOnRecord(
                newSettings.CreateBookmarkOnRecord,
                recordActionModel);
            recordActionModel.EventCategoryId = GetNewEventCategoryId(newSettings.SelectedManualEventCategory,
                recordActionModel);
            recordActionModel.MaxDuration = GetNewMaxDurationFromMinutes(newSettings.ManualMaxDurationMinutes,
                recordActionModel);
        }

        return model;
    }

    /// <summary>
    /// Mirrors the motion builder but reads the object detection fields, including its own
    /// raise-alarm and notification flags, and matches an ObjectDetectionTriggerModel.
    /// </summary>
    public static RuleModel GetNewObjectDetectionRule(RecordingMethodConfigurationState newSettings,
        CameraRecordModel camera, IEnumerable<ScheduleModel> schedules)
    {
        if (camera.RecordingInformation.ObjectDetectionRecordSetting?.Clone() is not RuleModel model)
        {
            return null;
        }

        model.IsEnabled = GetNewIsRuleEnabled(newSettings.IsObjectDetectionEnabled, model);

        // record action
        if (model.Actions.FirstOrDefault(action => action is RecordActionModel) is RecordActionModel
            recordActionModel)
        {
            recordActionModel.PreBuffer = GetNewPrebufferTime(newSettings.ObjectDetectionPrebufferTime,
                recordActionModel);
            recordActionModel.PostBuffer = GetNewPostbufferTime(newSettings.ObjectDetectionPostbufferTime,
                recordActionModel);
            recordActionModel.CameraId = camera.Camera.Id;
            recordActionModel.CameraName = camera.Camera.Name;
            recordActionModel.QualityLevel =
                GetNewQualityLevel(newSettings.SelectedObjectDetectionProfile, recordActionModel,
                    camera.MediaProfileContainer);
            recordActionModel.EventCategoryId = GetNewEventCategoryId(
                newSettings.SelectedObjectDetectionEventCategory,
                recordActionModel);
        }

        // schedule
        model.Schedule = GetNewSchedule(newSettings.SelectedObjectDetectionSchedule, model, schedules);

        // detection time
        if (model.Triggers?.FirstOrDefault(t => t is ObjectDetectionTriggerModel) is
                ObjectDetectionTriggerModel triggerModel)
        {
            triggerModel.Hysteresis =
                GetNewTriggerTime(newSettings.ObjectDetectionTriggerPeriodTime, triggerModel);
        }

        // raise alarm
        model.HandleRaiseAlarm(
            GetNewRaiseAlarm(newSettings.IsObjectDetectionRaiseAlarmEnabled, model), "ObjectDetection",
            "Object detection");

        // mobile notification
        model.HandleMobileNotification(
            GetNewMobileNotification(newSettings.IsObjectDetectionMobileNotificationEnabled, model),
            camera.Camera.Id, "Object detection");

        return model;
    }

    /// <summary>
    /// An iterator: nothing runs until it is enumerated. It yields nothing unless the camera
    /// supports average bitrate, has an id, has all three media profiles and has a continuous rule;
    /// otherwise it yields three updates, one per profile.
    /// </summary>
    public static IEnumerable<AverageBitrateUpdateDto> GetAverageBitrateUpdates(
        RecordingMethodConfigurationState newSettings, CameraRecordModel camera)
    {
        if (!SupportsAverageBitrate(camera))
        {
            yield break;
        }

        if (camera.Camera.Id is not { } cameraId)
        {
            yield break;
        }

        if (camera.MediaProfileConfigurationsDto?.LowCameraMediaProfileDto == null ||
            camera.MediaProfileConfigurationsDto?.MediumCameraMediaProfileDto == null ||
            camera.MediaProfileConfigurationsDto?.HighCameraMediaProfileDto == null)
        {
            yield break;
        }

        if (camera.RecordingInformation?.ContinuousRecordSetting == null)
        {
            yield break;
        }

        var lowMediaProfileDto = camera.MediaProfileConfigurationsDto.LowCameraMediaProfileDto.MediaProfileId;
        var mediumMediaProfileDto = camera.MediaProfileConfigurationsDto.MediumCameraMediaProfileDto.MediaProfileId;
        var highMediaProfileDto = camera.MediaProfileConfigurationsDto.HighCameraMediaProfileDto.MediaProfileId;

        // Compares the current continuous flag with the new one, a null new value counting as
        // false. When they differ the change type follows the current flag (currently enabled
        // gives Enabled, disabled gives Disabled); when equal it is WasEnabled or WasDisabled.
        var change = camera.RecordingInformation.ContinuousRecordSetting.IsEnabled !=
                     (newSettings.IsContinuousEnabled ?? false)
            ? camera.RecordingInformation.ContinuousRecordSetting.IsEnabled
                ? RecordingMethodChangeType.Enabled
                : RecordingMethodChangeType.Disabled
            : camera.RecordingInformation.ContinuousRecordSetting.IsEnabled
                ? RecordingMethodChangeType.WasEnabled
                : RecordingMethodChangeType.WasDisabled;

        // Unlike GetNewQualityLevel, this does not check that the camera has the chosen profile;
        // an unmatched or null selection falls back to the continuous profile's level.
        var wantedQuality = TryGetSelectedRecordingQuality(newSettings.SelectedContinuousProfile) ??
                            camera.ContinuousProfile.QualityLevel;
        // Precedence is the new setting, then the camera's current flag, then false.
        var isEnabled = newSettings.IsAverageBitrateEnabled ??
                        camera.AverageBitrate?.IsEnabled ?? false;
        // -1 is the mixed sentinel from GetCommonAverageBitrateStorage, so the camera's own value
        // or the default is used instead.
        var maxStorageSpace = newSettings.AverageBitrateStorage != -1
            ? newSettings.AverageBitrateStorage
            : camera.AverageBitrate?.MaxStorageSpace ?? DefaultAbrMaxStorageSpace;

        // Only the profile matching the wanted quality gets settings; the other two are sent with
        // null. For example, Medium yields settings for the medium profile and null for low and
        // high.
        var lowAverageBitrateDto = wantedQuality == QualityLevel.Low
            ? new AverageBitrateDto(lowMediaProfileDto, cameraId, isEnabled, maxStorageSpace)
            : null;

        var mediumAverageBitrateDto = wantedQuality == QualityLevel.Medium
            ? new AverageBitrateDto(mediumMediaProfileDto, cameraId, isEnabled, maxStorageSpace)
            : null;

        var highAverageBitrateDto = wantedQuality == QualityLevel.High
            ? new AverageBitrateDto(highMediaProfileDto, cameraId, isEnabled, maxStorageSpace)
            : null;


        yield return new AverageBitrateUpdateDto((Guid)camera.ServerId, cameraId, lowMediaProfileDto,
            lowAverageBitrateDto, change);

        yield return new AverageBitrateUpdateDto((Guid)camera.ServerId, cameraId, mediumMediaProfileDto,
            mediumAverageBitrateDto, change);

        yield return new AverageBitrateUpdateDto((Guid)camera.ServerId, cameraId, highMediaProfileDto,
            highAverageBitrateDto, change);
    }

    /// <summary>
    /// Returns an empty view model when the rule or its actions are null or it has no record
    /// action; otherwise the container's profile for the action's quality level, which can be null
    /// if the container lacks that profile.
    /// </summary>
    public static MediaProfileViewModel GetProfile(RuleModel ruleModel,
        MediaProfileContainer mediaProfileContainer)
    {
        if (ruleModel?.Actions?.FirstOrDefault(action => action is RecordActionModel) is not RecordActionModel
            recordActionModel)
        {
            return new MediaProfileViewModel();
        }

        return GetMediaProfileViewModel(
            recordActionModel.QualityLevel,
            mediaProfileContainer
        );
    }

    /// <summary>
    /// True only when every link in the chain is present and the capability flag is true.
    /// </summary>
    public static bool SupportsAverageBitrate(CameraRecordModel camera) =>
        camera.MediaProfileConfigurationsDto?.VideoCapabilities?.SupportsAverageBitrate == true;

    /// <summary>
    /// Uses an ordinal substring search, checked High, then Medium, then Low, so a string
    /// containing several resource texts resolves to the first match. Null or no match gives null.
    /// </summary>
    public static QualityLevel? TryGetSelectedRecordingQuality(string selectedProfile)
    {
        if (selectedProfile == null)
        {
            return null;
        }

        if (selectedProfile.Contains(Resources.MediaProfile_High, StringComparison.Ordinal))
        {
            return QualityLevel.High;
        }

        if (selectedProfile.Contains(Resources.MediaProfile_Medium, StringComparison.Ordinal))
        {
            return QualityLevel.Medium;
        }

        if (selectedProfile.Contains(Resources.MediaProfile_Low, StringComparison.Ordinal))
        {
            return QualityLevel.Low;
        }

        return null;
    }

    /// <summary>
    /// A null setting keeps the current state, read from whether the rule already has an alarm
    /// action; a rule with null actions counts as false.
    /// </summary>
    private static bool GetNewRaiseAlarm(bool? isRaiseAlarmEnabled, RuleModel rule)
    {
        if (isRaiseAlarmEnabled == null)
        {
            return rule.Actions?.Any(a => a is AlarmActionModel) ?? false;
        }

        return isRaiseAlarmEnabled.Value;
    }

    /// <summary>
    /// A null setting keeps the current state, read from whether the rule already has a mobile
    /// notification action.
    /// </summary>
    private static bool GetNewMobileNotification(bool? isMobileNotificationEnabled, RuleModel rule)
    {
        if (isMobileNotificationEnabled == null)
        {
            return rule.Actions?.Any(a => a is MobileAppNotificationActionModel) ?? false;
        }

        return isMobileNotificationEnabled.Value;
    }

    /// <summary>
    /// A null setting keeps the action's current bookmark flag.
    /// </summary>
    private static bool GetNewCreateBookmarkOnRecord(bool? createBookmarkOnRecord,
        RecordActionModel actionModel)
    {
        if (createBookmarkOnRecord == null)
        {
            return actionModel.CreateBookmarkOnRecord;
        }

        return createBookmarkOnRecord.Value;
    }

    /// <summary>
    /// -1 keeps the current hysteresis; any other value becomes that many seconds, so 45 gives 45
    /// s.
    /// </summary>
    private static TimeSpan GetNewTriggerTime(int triggerPeriodTime, MotionDetectionTriggerModel triggerModel)
    {
        if (triggerPeriodTime == -1)
        {
            return triggerModel.Hysteresis;
        }

        return TimeSpan.FromSeconds(triggerPeriodTime);
    }

    /// <summary>
    /// Same rule as the motion overload, for object detection triggers.
    /// </summary>
    private static TimeSpan GetNewTriggerTime(int triggerPeriodTime, ObjectDetectionTriggerModel triggerModel)
    {
        if (triggerPeriodTime == -1)
        {
            return triggerModel.Hysteresis;
        }

        return TimeSpan.FromSeconds(triggerPeriodTime);
    }

    /// <summary>
    /// A level is chosen only if the string contains its resource text and the container has that
    /// profile. If High matches but the container has no high profile, the search moves on to
    /// Medium and Low, and if none qualify the action's current level is kept.
    /// </summary>
    private static QualityLevel GetNewQualityLevel(string selectedProfile, RecordActionModel actionModel,
        MediaProfileContainer mediaProfileContainer)
    {
        if (selectedProfile == null)
        {
            return actionModel.QualityLevel;
        }

        if (selectedProfile.Contains(Resources.MediaProfile_High, StringComparison.Ordinal) &&
            mediaProfileContainer.High != null)
        {
            return QualityLevel.High;
        }

        if (selectedProfile.Contains(Resources.MediaProfile_Medium, StringComparison.Ordinal) &&
            mediaProfileContainer.Medium != null)
        {
            return QualityLevel.Medium;
        }

        if (selectedProfile.Contains(Resources.MediaProfile_Low, StringComparison.Ordinal) &&
            mediaProfileContainer.Low != null)
        {
            return QualityLevel.Low;
        }

        return actionModel.QualityLevel;
    }

    /// <summary>
    /// -1 keeps the current prebuffer; other values are whole seconds.
    /// </summary>
    private static TimeSpan GetNewPrebufferTime(int prebufferTime, RecordActionModel actionModel)
    {
        if (prebufferTime == -1)
        {
            return actionModel.PreBuffer;
        }

        return TimeSpan.FromSeconds(prebufferTime);
    }

    /// <summary>
    /// -1 keeps the current maximum, any other value at or below zero becomes TimeSpan.Zero, and
    /// positive values are minutes: -5 gives zero, 2.5 gives 150 seconds.
    /// </summary>
    private static TimeSpan GetNewMaxDurationFromMinutes(double maxDurationMinutes, RecordActionModel actionModel)
    {
        if (maxDurationMinutes == -1)
        {
            return actionModel.MaxDuration;
        }

        if (maxDurationMinutes <= 0)
        {
            return TimeSpan.Zero;
        }

        return TimeSpan.FromMinutes(maxDurationMinutes);
    }

    /// <summary>
    /// -1 keeps the current postbuffer; other values are whole seconds.
    /// </summary>
    private static TimeSpan GetNewPostbufferTime(int postbufferTime, RecordActionModel actionModel)
    {
        if (postbufferTime == -1)
        {
            return actionModel.PostBuffer;
        }

        return TimeSpan.FromSeconds(postbufferTime);
    }

    /// <summary>
    /// A null setting keeps the rule's current enabled flag.
    /// </summary>
    private static bool GetNewIsRuleEnabled(bool? isRuleEnabled, RuleModel rule)
    {
        if (isRuleEnabled == null)
        {
            return rule.IsEnabled;
        }

        return isRuleEnabled.Value;
    }

    /// <summary>
    /// A null selection or list keeps the current schedule. An Always selection is swapped for the
    /// Always schedule on the rule's own server, or the current one if none exists. Other
    /// selections must belong to the rule's server and are matched by id and server in the list, so
    /// the rule gets the list's instance.
    /// </summary>
    private static ScheduleModel GetNewSchedule(ScheduleModel selectedSchedule,
        RuleModel rule,
        IEnumerable<ScheduleModel> schedules)
    {
        if (selectedSchedule == null)
        {
            return rule.Schedule;
        }

        if (schedules == null)
        {
            return rule.Schedule;
        }

        if (selectedSchedule.ScheduleType == ScheduleType.Always)
        {
            return schedules.FirstOrDefault(s =>
                s.ScheduleType == ScheduleType.Always &&
                s.ServerId == rule.ServerId) ?? rule.Schedule;
        }

        if (selectedSchedule.ServerId != rule.ServerId)
        {
            return rule.Schedule;
        }

        // Fallback to current schedule if no match is found
        return schedules.FirstOrDefault(s =>
            selectedSchedule.Id == s.Id &&
            selectedSchedule.ServerId == s.ServerId) ?? rule.Schedule;
    }

    /// <summary>
    /// Selecting the EventCategoryModel.Null sentinel writes its id. A null selection, or one from
    /// a different server than the action, keeps the action's current category id.
    /// </summary>
    private static string GetNewEventCategoryId(EventCategoryModel selectedEventCategory,
        RecordActionModel selectedCameraActionModel)
    {
        bool IsSelectedEventCategoryServerIdEqualToSelectedCameraServerId()
        {
            return selectedEventCategory != null &&
                   selectedEventCategory.ServerId == selectedCameraActionModel.ServerId;
        }

        if (selectedEventCategory == EventCategoryModel.Null)
        {
            return EventCategoryModel.Null.EventCategoryId;
        }

        if (!IsSelectedEventCategoryServerIdEqualToSelectedCameraServerId())
        {
            return selectedCameraActionModel.EventCategoryId;
        }

        return selectedEventCategory.EventCategoryId;
    }

    /// <summary>
    /// Known levels return the container's slot, which may be null; any other value gives a new
    /// empty view model.
    /// </summary>
    private static MediaProfileViewModel GetMediaProfileViewModel(
        QualityLevel qualityLevel,
        MediaProfileContainer modelMediaProfileContainer
    )
    {
        return qualityLevel switch
        {
            QualityLevel.High => modelMediaProfileContainer.High,
            QualityLevel.Medium => modelMediaProfileContainer.Medium,
            QualityLevel.Low => modelMediaProfileContainer.Low,
            _ => new MediaProfileViewModel()
        };
    }
}
