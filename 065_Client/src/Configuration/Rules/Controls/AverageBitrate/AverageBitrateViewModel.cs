using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using AcsCore.VapixMediaStreaming;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.Record.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Rules.Controls.AverageBitrate
{
    /// <summary>
    /// View model for <see cref="AverageBitrateControl"/>.
    /// </summary>
    public class AverageBitrateViewModel : ViewModelBase
    {
        /// <summary>
        /// The AverageBitrateUpdated event.
        /// </summary>
        public event EventHandler AverageBitrateUpdated;

        /// <summary>
        /// Gets or sets a value indicating whether average bitrate is enabled.
        /// </summary>
        public bool? AverageBitrateEnabled
        {
            get => Get<bool?>();
            set
            {
                // Set first: SetShowAverageBitrateInformation reads the new value. Subscribers of
                // AverageBitrateUpdated are notified only after the show flag has been updated.
                Set(value);
                SetShowAverageBitrateInformation();
                AverageBitrateUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the storage size for average bitrate.
        /// </summary>
        public int AverageBitrateStorage
        {
            get => Get<int>();
            set
            {
                // The information text depends on storage, so it is recomputed here. The enabled
                // setter does not recompute it.
                Set(value);
                SetShowAverageBitrateInformation();
                SetAverageBitrateInformation();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the calculated average bitrate information.
        /// </summary>
        public bool ShowAverageBitrateInformation
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the calculated average bitrate information.
        /// </summary>
        public string AverageBitrateInformation
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the average bitrate warning.
        /// </summary>
        public string AverageBitrateWarning
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the max bitrate, used internally for average bitrate calculations.
        /// </summary>
        public int? MaxAverageBitrate { get; set; }

        /// <summary>
        /// Gets or sets the retention time, used internally to calculate average bitrate.
        /// </summary>
        public TimeSpan? RetentionTime { get; set; }

        /// <summary>
        /// Sets all the necessary values when a camera does not support average bitrate.
        /// Associated controls should be removed in this case.
        /// </summary>
        public void SetNotConfigurable()
        {
            // Setting enabled to false forces ShowAverageBitrateInformation off. RetentionTime and
            // MaxAverageBitrate are plain properties and raise no change notification.
            AverageBitrateEnabled = false;
            AverageBitrateStorage = -1;
            RetentionTime = null;
            MaxAverageBitrate = null;
        }

        /// <summary>
        /// Sets all the necessary values when a camera does support average bitrate.
        /// Associated controls should be displayed in this case.
        /// </summary>
        /// <param name="selectedProfile">The selected profile.</param>
        /// <param name="cameraRecordModels">The camera record models.</param>
        public void SetConfigurable(string selectedProfile, IReadOnlyList<CameraRecordModel> cameraRecordModels)
        {
            RetentionTime = RecordingMethodHelper.GetCommonRetentionTime(cameraRecordModels);
            AverageBitrateEnabled = RecordingMethodHelper.GetCommonIsAverageBitrateEnabled(cameraRecordModels);
            AverageBitrateStorage = RecordingMethodHelper.GetCommonAverageBitrateStorage(cameraRecordModels);
            MaxAverageBitrate = RecordingMethodHelper.GetCommonMaxAverageBitrate(cameraRecordModels);
            // MaxAverageBitrate is assigned after the setters have run. These explicit calls
            // recompute the text and the flag once all four values are final.
            SetAverageBitrateInformation();
            SetShowAverageBitrateInformation();
            SetAverageBitrateWarning(selectedProfile, cameraRecordModels);
        }

        /// <summary>
        /// Sets whether to use the <see cref="ShowAverageBitrateInformation"/> property.
        /// </summary>
        private void SetShowAverageBitrateInformation()
        {
            // A null AverageBitrateEnabled counts as not enabled here. Both calculation inputs
            // must be present, or no number could be shown.
            ShowAverageBitrateInformation = AverageBitrateEnabled is true && RetentionTime is not null && MaxAverageBitrate is not null;
        }

        /// <summary>
        /// Sets whether to show a warning when using the average bitrate.
        /// </summary>
        /// <param name="selectedProfile">The selected profile.</param>
        /// <param name="cameraRecordModels">The camera record models.</param>
        public void SetAverageBitrateWarning(string selectedProfile, IReadOnlyList<CameraRecordModel> cameraRecordModels)
        {
            // With a null common value, only cameras whose own average bitrate is enabled are
            // checked. With true, every camera that supports it is checked.
            if (AverageBitrateEnabled is null or true)
            {
                foreach (var cameraRecordModel in cameraRecordModels.Where(c => RecordingMethodHelper.SupportsAverageBitrate(c) && (AverageBitrateEnabled is true || (c.AverageBitrate?.IsEnabled ?? false))))
                {
                    // A null retention time is unlimited retention. This is checked before MJPEG,
                    // and the first matching camera decides the warning.
                    if (cameraRecordModel.RecordingInformation.RetentionTime is null)
                    {
                        AverageBitrateWarning = Resources.RecordingSettingsControl_AverageBitrateNotApplicableForUnlimitedRetentionTime;
                        Log.Debug("Average bitrate is enabled and retention time is unlimited which is not applicable for {0}.", cameraRecordModel);
                        return;
                    }

                    // The profile selected in the control wins. Otherwise the quality of the first
                    // RecordActionModel in the continuous recording setting is used. If neither
                    // gives one, quality is null and no MJPEG warning results.
                    var quality = RecordingMethodHelper.TryGetSelectedRecordingQuality(selectedProfile)
                                  ?? ((RecordActionModel)cameraRecordModel.RecordingInformation.ContinuousRecordSetting.Actions?.FirstOrDefault(action => action is RecordActionModel))?.QualityLevel;

                    if (IsCameraProfileMjpeg(cameraRecordModel, quality))
                    {
                        AverageBitrateWarning = Resources.RecordingSettingsControl_AverageBitrateNotApplicableForMjpeg;
                        Log.Debug("Camera profile is mjpeg and average bitrate is enabled which is not applicable for {0} with quality {1}.", cameraRecordModel, quality);
                        return;
                    }
                }
            }

            // Reached when average bitrate is false or no camera triggers a warning.
            AverageBitrateWarning = null;
        }

        private void SetAverageBitrateInformation()
        {
            // When either input is null, the text keeps its previous value. The show flag is false
            // in that case.
            if (RetentionTime is TimeSpan retentionTime && MaxAverageBitrate is int maxAverageBitrate)
            {
                // Formatted with the invariant culture, so the number does not follow the user's
                // locale.
                AverageBitrateInformation = string.Format(CultureInfo.InvariantCulture, Resources.RecordingSettingsControl_AverageBitrateInformation, AverageBitrateHelper.CalculateAverageBitrate(AverageBitrateStorage, maxAverageBitrate, retentionTime));
            }
        }

        private bool IsCameraProfileMjpeg(CameraRecordModel camera, QualityLevel? quality)
        {
            CameraMediaProfileDto profileDto = GetMediaProfileDto(camera, quality);
            // No profile for the quality level means no MJPEG warning for this camera.
            if (profileDto is null)
            {
                return false;
            }

            return profileDto.VideoProfile.Encoding == VideoEncodingDto.jpeg;
        }

        private static CameraMediaProfileDto GetMediaProfileDto(CameraRecordModel camera, QualityLevel? qualityLevel)
        {
            if (qualityLevel is not null)
            {
                switch (qualityLevel.Value)
                {
                    case QualityLevel.High:
                        return camera.MediaProfileConfigurationsDto.HighCameraMediaProfileDto;

                    case QualityLevel.Medium:
                        return camera.MediaProfileConfigurationsDto.MediumCameraMediaProfileDto;

                    case QualityLevel.Low:
                        return camera.MediaProfileConfigurationsDto.LowCameraMediaProfileDto;
                }
            }

            // Reached for a null quality or a value other than High, Medium or Low.
            Log.Debug("GetMediaProfile is missing media quality level (value = {0}). Returning no media profile for {1}", qualityLevel, camera?.Camera);
            return null;
        }
    }
}
