using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.Common.Cache.Cameras;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.Snapshots;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Rules.RuleHandling.Data;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Rules
{
    /// <summary>
    /// A camera row of the recording method page: its recording rules, media profiles and average bitrate.
    /// </summary>
    public class CameraRecordModel : CameraViewModel
    {
        public CameraRecordModel(
            IServerInformationService serverInformationService,
            IPosterFrameService posterFrameService,
            Func<CameraModel, ICameraToolTipViewModel> toolTipProvider,
            CameraModel camera) : base(serverInformationService, posterFrameService, toolTipProvider, camera)
        {
        }

        /// <summary>
        /// Null until the camera's recording settings are read.
        /// </summary>
        public RecordingInformation RecordingInformation
        {
            get => Get<RecordingInformation>();
            set => Set(value);
        }

        public MediaProfileConfigurationsDto MediaProfileConfigurationsDto { get; set; }

        public MediaProfileContainer MediaProfileContainer
        {
            get => Get<MediaProfileContainer>();
            set => Set(value);
        }

        public AverageBitrateValuesDto AverageBitrate
        {
            get => Get<AverageBitrateValuesDto>();
            set => Set(value);
        }

        /// <summary>The camera's motion detection version.</summary>
        public MotionDetectionVersionDto MotionDetectionType
        {
            get => Get<MotionDetectionVersionDto>();
            set => Set(value);
        }

        /// <summary>The name of the camera.</summary>
        public string Name => Camera.Name;

        /// <summary>The server of the camera.</summary>
        public ServerId ServerId => Camera.ServerId;

        /// <summary>The media profile each recording rule records with (from its record action's quality level).</summary>
        public MediaProfileViewModel MotionProfile => RecordingMethodHelper.GetProfile(RecordingInformation?.MotionDetectionRecordSetting, MediaProfileContainer);

        public MediaProfileViewModel ContinuousProfile => RecordingMethodHelper.GetProfile(RecordingInformation?.ContinuousRecordSetting, MediaProfileContainer);

        public MediaProfileViewModel ManualProfile => RecordingMethodHelper.GetProfile(RecordingInformation?.ManualRecordSetting, MediaProfileContainer);

        public MediaProfileViewModel ObjectDetectionProfile => RecordingMethodHelper.GetProfile(RecordingInformation?.ObjectDetectionRecordSetting, MediaProfileContainer);
    }
}
