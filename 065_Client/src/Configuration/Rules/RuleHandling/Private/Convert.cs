/*
 * Builds RecordingInformation objects for the rule screens. One method maps a camera's
 * recording-settings DTO, plus optional storage data, into four per-trigger record settings. The
 * other produces a placeholder for a camera whose settings could not be loaded.
 */
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data;
using JetBrains.Annotations;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Rules.RuleHandling.Private
{
    /// <summary>
    /// Provides methods for converting domain models to UI models or vice versa.
    /// </summary>
    internal static class Convert
    {
        /// <summary>
        /// Returns null when dto is null. storage may be null; then RetentionTime is null and
        /// IsStorageTelvonexRecorder is false.
        /// </summary>
        public static RecordingInformation? ConvertToCameraRecordBaseModel(
            CameraRecordingSettingsDto? dto,
            [CanBeNull] CameraRecordingStorageModel storage = null)
        {
            if (dto == null)
            {
                return null;
            }

            // Each recording trigger (continuous, manual, motion, object detection) is converted
            // separately. Only the retention time and the recorder flag come from storage, so when
            // storage is omitted, retention stays null and the flag falls back to false.
            return new RecordingInformation
            {
                ContinuousRecordSetting = DtoModelConverter.ConvertToRuleModel(dto.Continuous),
                ManualRecordSetting = DtoModelConverter.ConvertToRuleModel(dto.Manual),
                MotionDetectionRecordSetting = DtoModelConverter.ConvertToRuleModel(dto.MotionDetection),
                ObjectDetectionRecordSetting = DtoModelConverter.ConvertToRuleModel(dto.ObjectDetection),
                IsConfigurable = dto.IsCameraConfigurable,
                RetentionTime = storage?.KeepTime,
                IsStorageTelvonexRecorder = storage?.IsStorageTelvonexRecorder ?? false
            };
        }

        /// <summary>
        /// Every one of the four settings is built with null arguments and the camera's server id,
        /// then disabled. IsConfigurable is false, so the result stands for a camera that cannot be
        /// edited; RetentionTime and IsStorageTelvonexRecorder keep their defaults.
        /// </summary>
        public static RecordingInformation CreateFailedRecordingInformation(CameraModel camera)
        {
            var recordSettings = new RecordingInformation
            {
                ContinuousRecordSetting = new(null, null, camera.ServerId) { IsEnabled = false },
                MotionDetectionRecordSetting = new(null, null, camera.ServerId) { IsEnabled = false },
                ManualRecordSetting = new(null, null, camera.ServerId) { IsEnabled = false },
                ObjectDetectionRecordSetting = new(null, null, camera.ServerId) { IsEnabled = false },
                IsConfigurable = false,
            };

            return recordSettings;
        }
    }
}
