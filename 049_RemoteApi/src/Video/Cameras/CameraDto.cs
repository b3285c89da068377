/*
 * Describes a camera as a client sees it: its name, device, video view and capabilities, the
 * user's privileges, PTZ preset names and recording states, with id and version held by the DBDto
 * base. The constructor sets the core members. The rest, such as PTZ presets, live view settings,
 * media profiles and speaker support, have public setters, are filled afterwards, and stay null or
 * false until then.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using WindowsClientApi.Video.Recording;

namespace WindowsClientApi.Video.Cameras {

    [DataContract]
    public class CameraDto : DBDto {

        public CameraDto(
            int? id,
            int? version,
            string name,
            DeviceDto device,
            VideoViewDto videoView,
            int? speakerDeviceId,
            bool isEnabled,
            CameraCapabilitiesDto capabilities,
            TotalUserCameraPrivilegesDto userPrivileges,
            IList<string> ptzPresetNames,
            RecordingStatesDto recordingStates,
            int index) : base(id, version) {

            Capabilities = capabilities;
            UserPrivileges = userPrivileges;
            Device = device;
            Name = name;
            VideoView = videoView;
            SpeakerDeviceId = speakerDeviceId;
            IsEnabled = isEnabled;
            PtzPresetNames = ptzPresetNames;
            RecordingStates = recordingStates;
            Index = index;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public VideoViewDto VideoView { get; set; }

        /// <summary>
        /// Nullable, so a camera can have no speaker device id at all.
        /// </summary>
        [DataMember]
        public int? SpeakerDeviceId { get; set; }

        /// <summary>
        /// Stored as given; nothing here checks the range or uniqueness of Index.
        /// </summary>
        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public CameraCapabilitiesDto Capabilities { get; set; }

        [DataMember]
        public TotalUserCameraPrivilegesDto UserPrivileges { get; set; }

        [DataMember]
        public DeviceDto Device { get; set; }

        [DataMember]
        public RecordingStatesDto RecordingStates { get; set; }

        /// <summary>
        /// The constructor sets PtzPresetNames, but no constructor sets the PtzPresets and
        /// DigitalPtzPresets lists below, so this type doesn't keep names and preset records in
        /// step.
        /// </summary>
        [DataMember]
        public IList<string> PtzPresetNames { get; set; }
    
        // The members below are the ones the client's camera cache reads (Client.Common.Cameras.DtoDOConverter).
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public IReadOnlyList<WindowsClientApi.VideoSourceHandling.Ptz.PtzPresetRecordDto> PtzPresets { get; set; }

        [DataMember]
        public IReadOnlyList<WindowsClientApi.VideoSourceHandling.Ptz.DigitalPtzPresetDto> DigitalPtzPresets { get; set; }

        /// <summary>
        /// Carried only as a value; nothing here checks preset names against it.
        /// </summary>
        [DataMember]
        public int PtzPresetMaxLength { get; set; }

        [DataMember]
        public WindowsClientApi.Streaming.MediaStreaming.LiveViewSettingsDto LiveViewSettings { get; set; }

        [DataMember]
        public WindowsClientApi.Streaming.MediaStreaming.CameraMediaProfilesDto CameraMediaProfilesDtos { get; set; }

        [DataMember]
        public bool IsManualRecordingEnabled { get; set; }

        [DataMember]
        public bool CreateBookmarkOnRecord { get; set; }

        [DataMember]
        public bool HasWhitelistedHttpsCertificate { get; set; }

        [DataMember]
        public WindowsClientApi.DeviceHandling.Devices.SpeakerSupportDto SpeakerSupport { get; set; }

        /// <summary>
        /// The camera's feature tree (the device feature control API); null when the camera has none.
        /// </summary>
        [DataMember]
        public WindowsClientApi.Services.DeviceFeatureControl.FeatureGroupDto CameraFeatures { get; set; }
    }
}
