/*
 * Carries a camera installation request to a server in one of three shapes, depending on the
 * constructor used. The first two wrap an AddCameraDto and an AddDriveDto with the target servers
 * and a retention TimeSpan; the second also adds recording types, profile parameters, a
 * description and a password. The third flattens the camera into its own fields, names its storage
 * through a StorageIdentityDto and gives retention as whole days. Members that a shape doesn't set
 * stay null or default, so a reader must know which shape it received.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;

namespace WindowsClientApi.Video.CameraInstallation {

    [DataContract]
    public class CameraToInstallDto : Dto {

		/// <summary>
		/// Base form. serverid goes to the Dto base. DaysToKeep here is a TimeSpan, unlike the int
		/// day count that the third constructor fills.
		/// </summary>
		public CameraToInstallDto(Guid serverid, AddCameraDto camera, AddDriveDto drive, IReadOnlyList<ServerIdDto> servers, TimeSpan? daysToKeep) : base(serverid) {
			Camera = camera;
			Drive = drive;
			Servers = servers;
			DaysToKeep = daysToKeep;
		}

        /// <summary>
        /// The form the add-device wizard sends: the discovered camera as found, its storage, retention
        /// and recording profiles. siteDesignerId is null when no site plan device was chosen.
        /// </summary>
        /// <summary>
        /// The form the older add-devices wizard sends: recordingTypes maps each recording set up to its schedule
        /// id (null: at all times).
        /// </summary>
        public CameraToInstallDto(Guid serverId, AddCameraDto camera, AddDriveDto drive, IReadOnlyList<ServerIdDto> servers,
            TimeSpan? daysToKeep, IDictionary<RecordingType, string> recordingTypes,
            RecordingProfileParametersDto recordingProfileParameters, string description, string password)
            : this(serverId, camera, drive, servers, daysToKeep) {
            // Chains to the base form first, so Camera, Drive, Servers and DaysToKeep are already
            // set when these four are added.
            RecordingTypes = recordingTypes;
            RecordingProfileParameters = recordingProfileParameters;
            Description = description;
            Password = password;
        }

        /// <summary>
        /// This form sets none of Camera, Drive, Servers, DaysToKeep, RecordingTypes or Password,
        /// so they stay null. The camera is reached through DeviceConnection rather than through an
        /// AddCameraDto's address and port. HttpsOptions and AllowOtherSecurityMode are set only
        /// here.
        /// </summary>
        public CameraToInstallDto(Guid serverId, string siteDesignerId, StorageIdentityDto storage, int? keepForDays,
            RecordingProfileParametersDto recordingProfileParameters, string description, DeviceConnection deviceConnection,
            string videoViewToken, string name, string macAddress, string model, ApiModeDto apiMode, bool? isPasswordProtected,
            bool hasMultipleViewAreas, string discoveryId, bool allowOtherSecurityMode, HttpsOptions httpsOptions) : base(serverId) {
            SiteDesignerId = siteDesignerId;
            Storage = storage;
            KeepForDays = keepForDays;
            RecordingProfileParameters = recordingProfileParameters;
            Description = description;
            DeviceConnection = deviceConnection;
            VideoViewToken = videoViewToken;
            Name = name;
            MacAddress = macAddress;
            Model = model;
            ApiMode = apiMode;
            IsPasswordProtected = isPasswordProtected;
            HasMultipleViewAreas = hasMultipleViewAreas;
            DiscoveryId = discoveryId;
            AllowOtherSecurityMode = allowOtherSecurityMode;
            HttpsOptions = httpsOptions;
        }

        [DataMember]
        public string SiteDesignerId { get; private set; }

        [DataMember]
        public StorageIdentityDto Storage { get; private set; }

        /// <summary>
        /// Retention as a nullable count of whole days, set only by the third constructor. The
        /// first two constructors give retention through DaysToKeep instead.
        /// </summary>
        [DataMember]
        public int? KeepForDays { get; private set; }

        /// <summary>
        /// Set by the second and third constructors. The base form leaves it null.
        /// </summary>
        [DataMember]
        public RecordingProfileParametersDto RecordingProfileParameters { get; private set; }

        [DataMember]
        public string Description { get; private set; }

        [DataMember]
        public DeviceConnection DeviceConnection { get; private set; }

        [DataMember]
        public string VideoViewToken { get; private set; }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string MacAddress { get; private set; }

        [DataMember]
        public string Model { get; private set; }

        [DataMember]
        public ApiModeDto ApiMode { get; private set; }

        [DataMember]
        public bool? IsPasswordProtected { get; private set; }

        [DataMember]
        public bool HasMultipleViewAreas { get; private set; }

        [DataMember]
        public string DiscoveryId { get; private set; }

        [DataMember]
        public bool AllowOtherSecurityMode { get; private set; }

        [DataMember]
        public HttpsOptions HttpsOptions { get; private set; }

        /// <summary>
        /// Set only by the second constructor; the other forms leave it null.
        /// </summary>
        [DataMember]
        public IDictionary<RecordingType, string> RecordingTypes { get; private set; }

        [DataMember]
        public string Password { get; private set; }

        /// <summary>
        /// Camera and Drive are set by the first two constructors only. The third constructor
        /// carries the same data in the flat fields above.
        /// </summary>
        [DataMember]
		public AddCameraDto Camera { get; private set; }

        [DataMember]
		public IReadOnlyList<ServerIdDto> Servers { get; private set; }

        [DataMember]
        public AddDriveDto Drive { get; private set; }

        [DataMember]
		public TimeSpan? DaysToKeep { get; private set; }
    }
}
