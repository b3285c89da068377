/*
 * Maps between the setup wizard's camera and drive models and the DTOs exchanged with servers, in
 * both directions. Camera data goes out in one of two forms. One is connection info, for the
 * primary server alone or for every server the camera is known on. The other is an install request
 * that bundles the camera, its recording drive, its server list and its recording types. Install
 * results come back as an InstallationResult that sorts failed cameras into three lists by their
 * error flags and counts successes. Drive types are mapped member by member and throw on unknown
 * values, while API modes are mapped by numeric value; the class holds no state.
 */
using Client.Configuration.Discovery;
using Client.Configuration.Discovery.Private;
using Client.Discovery;
using InstallationResult = Client.Discovery.InstallationResult;
namespace Client.Configuration.Cameras.SetupWizard
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Net;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.DeviceCredentials;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;
    using WindowsClientApi.DeviceHandling.Devices;
    using WindowsClientApi.Video.CameraInstallation;
    using WindowsClientApi.Video.Recording;
    using Client.Configuration.Cameras.SetupWizard.Private;

    /// <summary> 
    /// The converter can convert the local DTOs to REST DTOs and reverse. 
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// Builds connection info for the camera's primary server only and uses the camera's own
        /// SupportsDigest flag. The (Guid) cast unwraps ServerId into the raw identifier the DTO
        /// takes. ToConnectionInfoDtos instead covers every server and lets the caller choose
        /// digest.
        /// </summary>
        public static ConnectionInfoDto ToConnectionInfoDto(DiscoveredCamera camera, string userName, string password)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            return new ConnectionInfoDto(
                (Guid)camera.ServerId,
                camera.DeviceIdentifier,
                camera.CommunicationAddress,
                camera.HttpPort,
                ToApiModeDto(camera.ApiMode),
                camera.MacAddress,
                userName,
                password,
                camera.SupportsDigest,
                camera.InterfaceId);
        }

        public static IReadOnlyList<ConnectionInfoDto> ToConnectionInfoDtos(DiscoveredCamera camera, string userName, string password, bool useDigest)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            // OtherServers is copied before the insert, so the camera's own list is not altered.
            // The primary server goes to index 0, so primary A with OtherServers [B, C] yields
            // DTOs for A, B, C in that order, and a server listed twice yields two DTOs.
            List<ServerId> serverIds = camera.OtherServers.ToList();
            serverIds.Insert(0, camera.ServerId);

            // Every DTO shares the same device identifier, address and credentials; only the
            // server id differs, and useDigest replaces camera.SupportsDigest.
            return serverIds.Select(serverId => new ConnectionInfoDto(
                (Guid)serverId,
                camera.DeviceIdentifier,
                camera.CommunicationAddress,
                camera.HttpPort,
                ToApiModeDto(camera.ApiMode),
                camera.MacAddress,
                userName,
                password,
                useDigest,
                camera.InterfaceId)).ToList();
        }
        /// <summary>
        /// With addServerName the display name gains the server: Name "D:" and ServerName "Srv1"
        /// give "D: on Srv1", while ServerName is still passed on separately. The drive type goes
        /// through the private DriveTypeDto-to-DriveType switch.
        /// </summary>
        public static DriveInfoData Convert(DriveInfoDataDto driveInfoDataDto, bool addServerName = false)
        {
            var name = driveInfoDataDto.Name;

            if (addServerName)
            {
                name = name + " on " + driveInfoDataDto.ServerName;
            }
            return new DriveInfoData(
                new ServerId(driveInfoDataDto.ServerId),
                driveInfoDataDto.RootPath,
                driveInfoDataDto.RecordingPath,
                Convert(driveInfoDataDto.DriveType),
                driveInfoDataDto.Size,
                driveInfoDataDto.SizeFree,
                name,
                driveInfoDataDto.ServerName,
                driveInfoDataDto.IsSelected,
                driveInfoDataDto.HasAccessToRecordingPath,
                driveInfoDataDto.IsOSDrive,
                driveInfoDataDto.IsAvailableSizeBelowMinimum,
                driveInfoDataDto.IsAccountSizeBelowMinimum,
                driveInfoDataDto.UserName,
                driveInfoDataDto.Password,
                driveInfoDataDto.IsAvailable);
        }

        /// <summary>
        /// Produces one AddDriveDto per drive, carrying just the server, the root path and the
        /// credentials; sizes, flags and names are dropped.
        /// </summary>
        public static IList<AddDriveDto> ToDriveInfoDataDtos(IEnumerable<DriveInfoData> selectedDrives)
        {
            return selectedDrives.Select(ToDriveInfoDataDto).ToList();
        }

        public static AddDriveDto ToDriveInfoDataDto(DriveInfoData driveInfoData)
        {
            return new AddDriveDto((Guid)driveInfoData.ServerId, driveInfoData.RootPath, driveInfoData.UserName, driveInfoData.Password);
        }

        /// <summary>
        /// Reverses the DTO-to-DriveInfoData conversion apart from the two fixed values. Name is
        /// sent as stored, so a name built with addServerName keeps its " on ..." suffix.
        /// </summary>
        public static DriveInfoDataDto Convert(DriveInfoData driveInfoData)
        {
            return new DriveInfoDataDto(
                (Guid)driveInfoData.ServerId,
                driveInfoData.RootPath,
                driveInfoData.RecordingPath,
                Convert(driveInfoData.DriveType),
                driveInfoData.Size,
                driveInfoData.SizeFree,
                driveInfoData.Name,
                driveInfoData.ServerName,
                driveInfoData.HasAccessToRecordingPath,
                driveInfoData.IsSelected,
                true, // Because when a DriveInfoData object exists it is always available and has access.
                driveInfoData.IsAvailableSizeBelowMinimum,
                driveInfoData.IsAccountSizeBelowMinimum,
                driveInfoData.UserName,
                driveInfoData.Password,
                true); // Because when a DriveInfoData object exists it is always available and has access.
        }

        /// <summary>
        /// Converts a DTO enum to a local enum.
        /// </summary>
        /// <param name="apiModeDto">The DTO value of the enum.</param>
        public static ApiMode ToApiMode(ApiModeDto apiModeDto)
        {
            // Enum.ToObject maps by underlying number, not by name. A DTO value of 2 becomes the
            // ApiMode whose value is 2, and a number with no ApiMode member gives an undefined
            // value rather than an exception.
            return (ApiMode)Enum.ToObject(typeof(ApiMode), apiModeDto);
        }

        public static DriveTypeDto Convert(DriveType driveType)
        {
            // Each of the seven System.IO.DriveType members maps to the DTO member of the same
            // name; any other numeric value, such as (DriveType)99, throws
            // ArgumentOutOfRangeException.
            switch (driveType)
            {
                case DriveType.Unknown:
                    return DriveTypeDto.Unknown;
                case DriveType.NoRootDirectory:
                    return DriveTypeDto.NoRootDirectory;
                case DriveType.Removable:
                    return DriveTypeDto.Removable;
                case DriveType.Fixed:
                    return DriveTypeDto.Fixed;
                case DriveType.Network:
                    return DriveTypeDto.Network;
                case DriveType.CDRom:
                    return DriveTypeDto.CDRom;
                case DriveType.Ram:
                    return DriveTypeDto.Ram;
                default:
                    throw new ArgumentOutOfRangeException(nameof(driveType));
            }
        }

        /// <summary>
        /// Each camera becomes one install request via ToCameraToInstallDto, and the list is built
        /// at once so the input is enumerated a single time.
        /// </summary>
        public static IList<CameraToInstallDto> ToCameraToInstallDtos(IEnumerable<IConfigureDiscoveredCamera> cameraToConfigure)
        {
            return cameraToConfigure.Select(ToCameraToInstallDto).ToList();
        }

        public static InstallationResult ToInstallationResult(IList<CameraInstallationResultDto> cameraInstallationResultDto)
        {
            if (cameraInstallationResultDto == null)
            {
                // The cast selects the InstallationResult constructor that takes a string.
                return new InstallationResult((string)null);
            }

            // The three failure lists are filtered independently, so a camera flagged both
            // CameraNotAdded and VmdInstallationFailed appears in the first and third lists. The
            // success count looks only at the add result, so a camera that was added but not
            // connected to a drive is both counted and listed as failed.
            return new InstallationResult(
                ToFailedAddedCameras(cameraInstallationResultDto),
                ToFailedCamerasConnectedToDrive(cameraInstallationResultDto),
                ToFailedConfiguration(cameraInstallationResultDto),
                CountSuccessfullyAddedCameras(cameraInstallationResultDto));
        }

        /// <summary>
        /// The target server is taken from the connection info itself, so the request is addressed
        /// to the server that connection describes.
        /// </summary>
        public static SetTiltOrientationDto ToSetTiltOrientationDto(ConnectionInfoDto connectionInfo, string discoveryId, TiltOrientationType tiltOrientation)
        {
            return new SetTiltOrientationDto(connectionInfo.ServerId, connectionInfo, discoveryId, tiltOrientation);
        }

        /// <summary>
        /// No server id or other servers are carried into this DTO, and the final argument is
        /// always false.
        /// </summary>
        public static DiscoveredCameraDto ToDiscoveredCameraDto(DiscoveredCamera camera)
        {
            return new DiscoveredCameraDto(
                camera.CommunicationAddress,
                camera.HttpPort,
                camera.HostName,
                ToApiModeDto(camera.ApiMode),
                camera.DiscoveryId,
                camera.MacAddress,
                camera.Model,
                camera.Manufacturer,
                camera.IsPasswordProtected,
                camera.MaxPasswordLength,
                camera.Name,
                camera.VideoViewToken,
                camera.ErrorStatusDto,
                camera.HasMultipleViewAreas,
                camera.InterfaceId,
                camera.SupportsDigest,
                camera.SupportsMotion,
                false);
        }

        /// <summary>
        /// Counts by add result alone, independent of any error-code flag.
        /// </summary>
        private static int CountSuccessfullyAddedCameras(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            return cameraInstallationResultDtos.Count(c => c.AddCameraResultDto.Result == DeviceOperationResult.Success);
        }

        /// <summary>
        /// Selects cameras that were not added or whose password could not be set. Each match
        /// carries its full set of error codes, not only the flag that selected it.
        /// </summary>
        private static IEnumerable<FailedCameraViewModel> ToFailedAddedCameras(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            return cameraInstallationResultDtos.Where(c => c.InstallationErrorCodes.CameraNotAdded || c.InstallationErrorCodes.FailedToSetCameraPassword).Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        private static IEnumerable<FailedCameraViewModel> ToFailedCamerasConnectedToDrive(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            // Selects cameras that were added but not attached to a recording drive.
            return cameraInstallationResultDtos.Where(c => c.InstallationErrorCodes.CameraNotConnectedToDrive).Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        private static IEnumerable<FailedCameraViewModel> ToFailedConfiguration(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            // Any of four configuration flags selects a camera. Canceled and
            // CaptureFrequencyConfigurationFailed select none of the three lists, but they are
            // still copied into the codes of cameras listed for other reasons.
            return cameraInstallationResultDtos.Where(c => c.InstallationErrorCodes.GettingVmdConfigurationFailed || c.InstallationErrorCodes.MotionDetectionConfigurationFailed || c.InstallationErrorCodes.VmdInstallationFailed || c.InstallationErrorCodes.MetadataInstallationFailed).Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        private static InstallationErrorCodes ToInstallationErrorCodes(InstallationErrorCodesDto installationErrorCodesDto)
        {
            return new InstallationErrorCodes(installationErrorCodesDto.Canceled, installationErrorCodesDto.CameraNotAdded, installationErrorCodesDto.CameraNotConnectedToDrive,
            installationErrorCodesDto.VmdInstallationFailed, installationErrorCodesDto.GettingVmdConfigurationFailed, installationErrorCodesDto.MotionDetectionConfigurationFailed,
            installationErrorCodesDto.CaptureFrequencyConfigurationFailed, installationErrorCodesDto.FailedToSetCameraPassword, installationErrorCodesDto.MetadataInstallationFailed);
        }

        private static FailedCameraViewModel ToFailedCameraViewModel(CameraInstallationResultDto cameraInstallationResultDto, InstallationErrorCodes installationErrorCodes)
        {
            return new FailedCameraViewModel(cameraInstallationResultDto.AddCameraResultDto.Name, cameraInstallationResultDto.AddCameraResultDto.Address,
                cameraInstallationResultDto.AddCameraResultDto.MacAddress, cameraInstallationResultDto.AddCameraResultDto.Result, installationErrorCodes);
        }

        private static CameraToInstallDto ToCameraToInstallDto(IConfigureDiscoveredCamera cameraToConfigure)
        {
            // Unlike ToConnectionInfoDtos, the primary server is appended after the others, so
            // primary A with [B, C] becomes [B, C, A]; it is also passed separately as the first
            // argument.
            var otherServers = cameraToConfigure.Camera.OtherServers.Select(id => (ServerIdDto)id).ToList();
            otherServers.Add((ServerIdDto)cameraToConfigure.Camera.ServerId);

            // The recording disk goes out as an AddDriveDto with only its server, root path and
            // credentials.
            return new CameraToInstallDto(
                (Guid)cameraToConfigure.Camera.ServerId,
                ToAddCameraDto(cameraToConfigure.Camera),
                ToDriveInfoDataDto(cameraToConfigure.RecordingDisk as DriveInfoData),
                otherServers,
                cameraToConfigure.RetentionTime,
                ToRecordingTypes(cameraToConfigure.RecordingTypes, cameraToConfigure.SelectedRecordingType),
                cameraToConfigure.RecordingProfileParameters,
                cameraToConfigure.Description,
                cameraToConfigure.Password);
        }

        private static IDictionary<RecordingType, string> ToRecordingTypes(IDictionary<RecordingType, string> recordingTypes, RecordingType selectedRecordingType)
        {
            // When no recording types are given (null or empty), a one-entry dictionary holding
            // the selected type with a null value is sent. Otherwise the given dictionary passes
            // through unchanged and selectedRecordingType is ignored.
            if (recordingTypes == null || !recordingTypes.Any())
            {
                return new Dictionary<RecordingType, string> { { selectedRecordingType, null } };
            }

            return recordingTypes;
        }

        private static AddCameraDto ToAddCameraDto(DiscoveredCamera camera)
        {
            // Sends HostName when UseHostName is set and CommunicationAddress otherwise;
            // UseHostNameWhenPossible plays no part here.
            return new AddCameraDto(
                camera.UseHostName ? camera.HostName : camera.CommunicationAddress,
                camera.HttpPort,
                camera.VideoViewToken,
                camera.SupportsDigest,
                camera.Name,
                camera.MacAddress,
                ToApiModeDto(camera.ApiMode),
                camera.IsPasswordProtected,
                camera.HasMultipleViewAreas,
                camera.InterfaceId);
        }

        /// <summary>
        /// Inverse of the public DriveType switch, used when reading drive DTOs; values outside the
        /// seven named members throw.
        /// </summary>
        private static DriveType Convert(DriveTypeDto driveTypeDto)
        {
            switch (driveTypeDto)
            {
                case DriveTypeDto.Unknown:
                    return DriveType.Unknown;
                case DriveTypeDto.NoRootDirectory:
                    return DriveType.NoRootDirectory;
                case DriveTypeDto.Removable:
                    return DriveType.Removable;
                case DriveTypeDto.Fixed:
                    return DriveType.Fixed;
                case DriveTypeDto.Network:
                    return DriveType.Network;
                case DriveTypeDto.CDRom:
                    return DriveType.CDRom;
                case DriveTypeDto.Ram:
                    return DriveType.Ram;
                default:
                    throw new ArgumentOutOfRangeException(nameof(driveTypeDto));
            }
        }

        /// <summary>
        /// Converts a local enum to a DTO enum.
        /// </summary>
        /// <param name="apiMode">The local value of the enum.</param>
        private static ApiModeDto ToApiModeDto(ApiMode apiMode)
        {
            // Uses the same numeric mapping as ToApiMode in the other direction, so a round trip
            // keeps the mode only while the two enums share underlying values.
            return (ApiModeDto)Enum.ToObject(typeof(ApiModeDto), apiMode);
        }
    }
}
