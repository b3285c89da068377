using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.Common.Cache.Cameras;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.Snapshots;
using Client.Configuration.Cameras.Record.Data;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
    /// <summary>
    /// A camera row of the storage selection: where it records to, its recorded size and its edge storage state.
    /// </summary>
    public class CameraRecordingStorageViewModel : CameraViewModel
    {
        public CameraRecordingStorageViewModel(
            IServerInformationService serverInformationService,
            IPosterFrameService posterFrameService,
            Func<CameraModel, ICameraToolTipViewModel> toolTipProvider,
            CameraModel camera) : base(serverInformationService, posterFrameService, toolTipProvider, camera)
        {
        }

        public ServerId ServerId => Camera.ServerId;

        public CameraRecordingStorageModel RecordingStorage
        {
            get => Get<CameraRecordingStorageModel>();
            set => Set(value);
        }

        public AverageBitrateValuesDto AverageBitrateValues
        {
            get => Get<AverageBitrateValuesDto>();
            set => Set(value);
        }

        public CameraStorageInfoModel CameraStorageInfo
        {
            get => Get<CameraStorageInfoModel>();
            set => Set(value);
        }

        public bool CanRecordToTelvonexRecorder
        {
            get => Get<bool>();
            set => Set(value);
        }

        public EdgeStorageStatus EdgeStorageStatus
        {
            get => Get<EdgeStorageStatus>();
            set => Set(value);
        }
    }
}
