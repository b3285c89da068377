/*
 * Turns one camera's recording configuration into a flat set of read-only values, each tagged with
 * a telemetry property name, for reporting. The constructor does all the work once. It reads the
 * recording flags and stream profiles directly and pulls buffer and duration figures from the
 * first record action of each rule. Alarm, notification, trigger-period and bitrate values come
 * from RecordingMethodHelper. Missing configuration shows up as null, or as the QualityLevel.None
 * text for profiles, rather than as an exception.
 */
using System.Linq;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using CA.Core.Telemetering.Attributes;
using JetBrains.Annotations;

namespace Client.Configuration.Rules;

public class RecordingMethodTelemetryProperties
{
    public RecordingMethodTelemetryProperties(CameraRecordModel cameraRecordModel)
    {
        // Both flags become null, not false, when RecordingInformation or the matching setting is
        // absent, so telemetry can tell "not configured" apart from "disabled".
        IsMotionEnabled = cameraRecordModel.RecordingInformation?.MotionDetectionRecordSetting?.IsEnabled;
        IsContinuousEnabled = cameraRecordModel.RecordingInformation?.ContinuousRecordSetting?.IsEnabled;

        // A missing profile is reported as the name of QualityLevel.None, so the four profile
        // values are never null.
        MotionProfile = cameraRecordModel.MotionProfile != null
            ? cameraRecordModel.MotionProfile.QualityLevel.ToString()
            : WindowsClientApi.Streaming.MediaStreaming.QualityLevel.None.ToString();

        ContinuousProfile = cameraRecordModel.ContinuousProfile != null
            ? cameraRecordModel.ContinuousProfile.QualityLevel.ToString()
            : WindowsClientApi.Streaming.MediaStreaming.QualityLevel.None.ToString();

        ManualProfile = cameraRecordModel.ManualProfile != null
            ? cameraRecordModel.ManualProfile.QualityLevel.ToString()
            : WindowsClientApi.Streaming.MediaStreaming.QualityLevel.None.ToString();

        ObjectDetectionProfile = cameraRecordModel.ObjectDetectionProfile != null
            ? cameraRecordModel.ObjectDetectionProfile.QualityLevel.ToString()
            : WindowsClientApi.Streaming.MediaStreaming.QualityLevel.None.ToString();

        // Each of these is null when the rule is missing, has no actions, or has no
        // RecordActionModel among its actions; every buffer value derived from it is then null
        // too.
        var motionDetectionRecordActionModel =
            GetRecordActionModel(cameraRecordModel.RecordingInformation?.MotionDetectionRecordSetting);
        var manualRecordActionModel = GetRecordActionModel(cameraRecordModel.RecordingInformation?.ManualRecordSetting);
        var objectDetectionActionModel = GetRecordActionModel(cameraRecordModel.RecordingInformation?.ObjectDetectionRecordSetting);
        // The cast to int? drops any fractional seconds toward zero; for example, a 2.9-second
        // pre-buffer is reported as 2.
        MotionPrebufferTime = (int?)motionDetectionRecordActionModel?.PreBuffer.TotalSeconds;
        ManualPrebufferTime = (int?)manualRecordActionModel?.PreBuffer.TotalSeconds;
        ObjectDetectionPrebufferTime = (int?)objectDetectionActionModel?.PreBuffer.TotalSeconds;
        MotionPostbufferTime = (int?)motionDetectionRecordActionModel?.PostBuffer.TotalSeconds;
        ManualPostbufferTime = (int?)manualRecordActionModel?.PostBuffer.TotalSeconds;
        ObjectDetectionPostbufferTime = (int?)objectDetectionActionModel?.PostBuffer.TotalSeconds;
        // Kept as fractional minutes, so a 90-second maximum duration is reported as 1.5.
        ManualMaxDuration = manualRecordActionModel?.MaxDuration.TotalMinutes;
        // The single rule is wrapped in a one-element array because the helper methods take a
        // collection of rules; the element itself may be null.
        var motionDetectionRules = new[] { cameraRecordModel.RecordingInformation?.MotionDetectionRecordSetting };
        var objectDetectionRules = new[] { cameraRecordModel.RecordingInformation?.ObjectDetectionRecordSetting };

        IsRaiseAlarmEnabled = RecordingMethodHelper.GetCommonIsRaiseAlarmEnabled(motionDetectionRules);
        IsObjectDetectionRaiseAlarmEnabled = RecordingMethodHelper.GetCommonIsRaiseAlarmEnabled(objectDetectionRules);
        IsMotionDetectionMobileNotification = RecordingMethodHelper.GetCommonIsMobileNotificationEnabled(motionDetectionRules);
        IsObjectDetectionMobileNotification = RecordingMethodHelper.GetCommonIsMobileNotificationEnabled(objectDetectionRules);
        // The type argument selects which trigger model the helper inspects for the period, motion
        // or object detection.
        TriggerPeriodTime = RecordingMethodHelper.GetCommonTriggerPeriodTime<MotionDetectionTriggerModel>(motionDetectionRules);
        ObjectDetectionTriggerPeriodTime = RecordingMethodHelper.GetCommonTriggerPeriodTime<ObjectDetectionTriggerModel>(objectDetectionRules);
        // The whole camera model is passed in a one-element collection, since the bitrate helpers
        // work on a set of cameras.
        IsAverageBitrateEnabled = RecordingMethodHelper.GetCommonIsAverageBitrateEnabled([cameraRecordModel]);
        AverageBitrateStorage = RecordingMethodHelper.GetCommonAverageBitrateStorage([cameraRecordModel]);
    }

    [TelemetryProperty("IsMotionEnabled")]
    public bool? IsMotionEnabled { get; }

    [TelemetryProperty("IsContinuousEnabled")]
    public bool? IsContinuousEnabled { get; }

    [TelemetryProperty("MotionProfile")]
    public string MotionProfile { get; }

    [TelemetryProperty("ContinuousProfile")]
    public string ContinuousProfile { get; }

    [TelemetryProperty("ManualProfile")]
    public string ManualProfile { get; }

    [TelemetryProperty("ObjectDetectionProfile")]
    public string ObjectDetectionProfile { get; }

    /// <summary>
    /// The telemetry name differs from the property name here and in the other buffer properties,
    /// so renaming the C# property leaves the reported key unchanged.
    /// </summary>
    [TelemetryProperty("MotionPreBufferInSeconds")]
    public int? MotionPrebufferTime { get; }

    [TelemetryProperty("ManualPreBufferInSeconds")]
    public int? ManualPrebufferTime { get; }

    [TelemetryProperty("ObjectDetectionPreBufferInSeconds")]
    public int? ObjectDetectionPrebufferTime { get; }

    [TelemetryProperty("MotionPostBufferInSeconds")]
    public int? MotionPostbufferTime { get; }

    [TelemetryProperty("ManualPostBufferInSeconds")]
    public int? ManualPostbufferTime { get; }

    [TelemetryProperty("ObjectDetectionPostBufferInSeconds")]
    public int? ObjectDetectionPostbufferTime { get; }

    [TelemetryProperty("ManualMaxDurationInMinutes")]
    public double? ManualMaxDuration { get; }

    [TelemetryProperty("IsRaiseAlarmEnabled")]
    public bool? IsRaiseAlarmEnabled { get; }

    [TelemetryProperty("IsObjectDetectionRaiseAlarmEnabled")]
    public bool? IsObjectDetectionRaiseAlarmEnabled { get; }

    [TelemetryProperty("IsMotionDetectionMobileNotification")]
    public bool? IsMotionDetectionMobileNotification { get; }

    [TelemetryProperty("IsObjectDetectionMobileNotification")]
    public bool? IsObjectDetectionMobileNotification { get; }

    /// <summary>
    /// Unlike most values here this is a non-nullable int, so whatever the helper returns is always
    /// reported.
    /// </summary>
    [TelemetryProperty("TriggerPeriodInSeconds")]
    public int TriggerPeriodTime { get; }

    [TelemetryProperty("ObjectDetectionTriggerPeriodInSeconds")]
    public int ObjectDetectionTriggerPeriodTime { get; }

    [TelemetryProperty("IsAverageBitrateEnabled")]
    public bool? IsAverageBitrateEnabled { get; }

    [TelemetryProperty("AverageBitrateStorage")]
    public int AverageBitrateStorage { get; }
    /// <summary>
    /// Returns the first action of the rule that is a RecordActionModel, or null when the rule or
    /// its action list is null or no such action exists.
    /// </summary>
    [CanBeNull]
    private static RecordActionModel GetRecordActionModel(RuleModel? ruleModel)
    {
        return ruleModel?.Actions
            ?.Where(action => action is RecordActionModel)
            .FirstOrDefault(action => action is RecordActionModel) as RecordActionModel;
    }
}
