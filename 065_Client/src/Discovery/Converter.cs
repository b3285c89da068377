/*
 * Converts between the discovery layer's client-side models and the DTOs exchanged with recording
 * servers. A DiscoveredDevice becomes connection, camera, add-camera or install DTOs, and the
 * ApiMode and DriveType enums are mapped in both directions. It also turns a server's list of
 * per-camera installation results into an InstallationResult: success is counted separately, and
 * failures are sorted into three lists by their error flags. Every method is static and keeps no
 * state, so calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Net;
using Client.Discovery.Private;
using CA.Core.Extensions;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Recording;

namespace Client.Discovery
{
    public static class Converter
    {
        /// <summary>
        /// The server id is passed twice: once taken from connectionInfo as its own argument, and
        /// once inside the whole connectionInfo object.
        /// </summary>
        public static SetTiltOrientationDto ToSetTiltOrientationDto(ConnectionInfoDto connectionInfo,
            string discoveryId, TiltOrientationType tiltOrientation)
        {
            return new SetTiltOrientationDto(connectionInfo.ServerId, connectionInfo, discoveryId, tiltOrientation);
        }

        /// <summary>
        ///     Used to convert a DiscoveredCamera to a list of credentials with information about how to try to connect to the
        ///     camera.
        /// </summary>
        public static IReadOnlyList<ConnectionInfoDto> ToConnectionInfoDtos(this DiscoveredDevice device,
            string userName, string password, bool useDigest)
        {
            // The device is checked here because it is dereferenced right away to read
            // OtherServers and ServerId.
            Parameter.RequiresNotNull(device, nameof(device));

            // The device's own server goes first, followed by the other servers. For ServerId A
            // and OtherServers [B, C] the order is [A, B, C], so the first connection attempt
            // targets the server that discovered the device.
            var servers = device.OtherServers.ToList();
            servers.Insert(0, device.ServerId);

            // One ConnectionInfoDto is built per server. All of them share the same
            // DeviceIdentifier, address and credentials, and only the server id differs. The
            // useDigest argument from the caller is used instead of device.SupportsDigest.
            return servers
                .Select(serverId =>
                    new ConnectionInfoDto(
                        serverId,
                        device.DeviceIdentifier,
                        device.CommunicationAddress,
                        device.HttpPort,
                        ToApiModeDto(device.ApiMode),
                        device.MacAddress,
                        userName,
                        password,
                        useDigest,
                        device.InterfaceId))
                .ToList();
        }

        public static DiscoveredCameraDto ToDiscoveredCameraDto(DiscoveredDevice device)
        {
            // Copies the device's discovery fields one-to-one. ApiMode is the only field that is
            // converted, and the last constructor argument is always false here.
            return new DiscoveredCameraDto(
                device.CommunicationAddress,
                device.HttpPort,
                device.HostName,
                ToApiModeDto(device.ApiMode),
                device.DiscoveryId,
                device.MacAddress,
                device.Model,
                device.Manufacturer,
                device.IsPasswordProtected,
                device.MaxPasswordLength,
                device.Name,
                device.VideoViewToken,
                device.ErrorStatusDto,
                device.HasMultipleViewAreas,
                device.InterfaceId,
                device.SupportsDigest,
                false);
        }

        /// <summary>
        ///     Used to convert a DiscoveredCamera to credentials with information about where the camera resides.
        /// </summary>
        public static ConnectionInfoDto ToConnectionInfoDto(DiscoveredDevice device, string userName,
            string password)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Targets only the device's own ServerId and ignores OtherServers. Unlike
            // ToConnectionInfoDtos, the digest flag comes from device.SupportsDigest rather than
            // from the caller.
            return new ConnectionInfoDto(device.ServerId, device.DeviceIdentifier, device.CommunicationAddress,
                device.HttpPort,
                ToApiModeDto(device.ApiMode), device.MacAddress, userName, password, device.SupportsDigest,
                device.InterfaceId);
        }

        public static InstallationResult ToInstallationResult(
            IList<CameraInstallationResultDto> cameraInstallationResultDto)
        {
            // A null result list gives an InstallationResult with empty failure lists and zero
            // successes.
            if (cameraInstallationResultDto == null)
                return new InstallationResult();

            // Each result is classified on its own by each helper. Success is counted from
            // AddCameraResultDto.Result, while the failure lists are chosen by error flags, so one
            // camera can be counted as added and also appear in, say, the not-connected-to-drive
            // list.
            return new InstallationResult(
                ToFailedAddedCameras(cameraInstallationResultDto),
                ToFailedCamerasConnectedToDrive(cameraInstallationResultDto),
                ToFailedConfiguration(cameraInstallationResultDto),
                CountSuccessfullyAddedCameras(cameraInstallationResultDto));
        }

        public static CameraToInstallDto ToCameraToInstallDto(IDiscoveredDeviceViewModel deviceToConfigure,
            DriveInfoData disk, TimeSpan? retentionTime, RecordingType recordingType,
            IDictionary<RecordingType, string> recordingTypes, RecordingProfileParametersDto recordingProfileParameters,
            string description, string password)
        {
            // Here the device's own server is appended after the other servers, the reverse of
            // ToConnectionInfoDtos. For ServerId A and OtherServers [B, C] the list is [B, C, A].
            var otherServersWithSelf = deviceToConfigure.Device.OtherServers
                .Select(id => (ServerIdDto) id).ToList();
            otherServersWithSelf.Add((ServerIdDto) deviceToConfigure.Device.ServerId);

            // When recordingTypes is null or empty, ToRecordingTypes replaces it with a one-entry
            // map built from the selected recordingType.
            return new CameraToInstallDto(deviceToConfigure.Device.ServerId,
                ToAddCameraDto(deviceToConfigure.Device), ToAddDriveDto(disk),
                otherServersWithSelf,
                retentionTime, ToRecordingTypes(recordingTypes, recordingType),
                recordingProfileParameters, description, password);
        }

        public static IList<DeviceToInstallDto> ToDeviceToInstallDtos(
            IEnumerable<IDiscoveredDeviceViewModel> devices)
        {
            // Builds one install DTO per view model, keeping the input order. The security mode is
            // Digest when the device supports digest and Basic otherwise. The server id goes both
            // on the outer DTO and inside AddDeviceDto.
            return devices.Select(device => new DeviceToInstallDto(
                    device.Device.ServerId,
                    new AddDeviceDto(device.Device.ServerId, device.Device.CommunicationAddress, device.Device.HttpPort,
                        device.Device.InterfaceId, ToApiModeDto(device.Device.ApiMode), device.Device.MacAddress,
                        device.Device.SupportsDigest ? RequiredSecurityMode.Digest : RequiredSecurityMode.Basic),
                    device.Device.Name, device.DisplayAddress.ToString(), device.Password))
                .ToList();
        }

        public static DriveInfoData ToDriveInfoData(this DriveInfoDataDto driveInfoDataDto, bool addServerName = false)
        {
            // With addServerName the display name becomes, for example, "D:" on server "Rec1"
            // giving "D: on Rec1". ServerName is still passed separately either way.
            var driveName = driveInfoDataDto.Name;
            if (addServerName)
                driveName = driveName + " on " + driveInfoDataDto.ServerName;

            // Both sizes arrive as strings and are parsed with the invariant culture. ulong.Parse
            // throws if either one is null, negative or not a whole number, so one bad size fails
            // the whole conversion.
            return new DriveInfoData(new ServerId(driveInfoDataDto.ServerId),
                driveInfoDataDto.RootPath,
                driveInfoDataDto.RecordingPath,
                ToDriveType(driveInfoDataDto.DriveType),
                ulong.Parse(driveInfoDataDto.AccountSize, System.Globalization.CultureInfo.InvariantCulture),
                ulong.Parse(driveInfoDataDto.AccountSizeFree, System.Globalization.CultureInfo.InvariantCulture),
                driveName,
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

        public static DriveTypeDto ToDriveTypeDto(System.IO.DriveType driveType)
        {
            // Maps each System.IO.DriveType member to the DriveTypeDto member of the same name.
            switch (driveType)
            {
                case System.IO.DriveType.Unknown:
                    return DriveTypeDto.Unknown;
                case System.IO.DriveType.NoRootDirectory:
                    return DriveTypeDto.NoRootDirectory;
                case System.IO.DriveType.Removable:
                    return DriveTypeDto.Removable;
                case System.IO.DriveType.Fixed:
                    return DriveTypeDto.Fixed;
                case System.IO.DriveType.Network:
                    return DriveTypeDto.Network;
                case System.IO.DriveType.CDRom:
                    return DriveTypeDto.CDRom;
                case System.IO.DriveType.Ram:
                    return DriveTypeDto.Ram;
                default:
                    // Throws for any value outside the seven named members, such as an integer
                    // cast to DriveType.
                    throw new ArgumentOutOfRangeException(nameof(driveType));
            }
        }

        public static AddDriveDto ToAddDriveDto(DriveInfoData driveInfoData)
        {
            // Carries only the server, root path and credentials. The recording path, sizes and
            // status flags are not sent.
            return new AddDriveDto(
                driveInfoData.ServerId,
                driveInfoData.RootPath,
                driveInfoData.UserName,
                driveInfoData.Password);
        }

        public static ApiModeDto ToApiModeDto(ApiMode apiMode)
        {
            // Enum.ToObject maps by underlying numeric value, not by name: the ApiMode member with
            // value 1 becomes the ApiModeDto member with value 1. A value with no matching member
            // still converts without an exception.
            return (ApiModeDto) Enum.ToObject(typeof(ApiModeDto), apiMode);
        }

        public static ApiMode ToApiMode(ApiModeDto apiModeDto)
        {
            // The reverse mapping of ToApiModeDto, also by numeric value.
            return (ApiMode) Enum.ToObject(typeof(ApiMode), apiModeDto);
        }

        private static IDictionary<RecordingType, string> ToRecordingTypes(
            IDictionary<RecordingType, string> recordingTypes, RecordingType selectedRecordingType)
        {
            // With no recording types supplied, the selected type is sent alone and mapped to
            // null. Otherwise the given dictionary is returned as the same instance, and
            // selectedRecordingType is ignored.
            if (recordingTypes == null || !recordingTypes.Any())
                return new Dictionary<RecordingType, string>
                {
                    {selectedRecordingType, null}
                };
            return recordingTypes;
        }

        private static System.IO.DriveType ToDriveType(DriveTypeDto driveTypeDto)
        {
            // The inverse of ToDriveTypeDto, matching members by name, and throwing in the same
            // way for unmapped values.
            switch (driveTypeDto)
            {
                case DriveTypeDto.Unknown:
                    return System.IO.DriveType.Unknown;
                case DriveTypeDto.NoRootDirectory:
                    return System.IO.DriveType.NoRootDirectory;
                case DriveTypeDto.Removable:
                    return System.IO.DriveType.Removable;
                case DriveTypeDto.Fixed:
                    return System.IO.DriveType.Fixed;
                case DriveTypeDto.Network:
                    return System.IO.DriveType.Network;
                case DriveTypeDto.CDRom:
                    return System.IO.DriveType.CDRom;
                case DriveTypeDto.Ram:
                    return System.IO.DriveType.Ram;
                default:
                    throw new ArgumentOutOfRangeException(nameof(driveTypeDto));
            }
        }

        /// <summary>
        ///     Count camera restults which are set to success
        /// </summary>
        private static int CountSuccessfullyAddedCameras(
            IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            // Counts by AddCameraResultDto.Result only, whatever error flags are set.
            return cameraInstallationResultDtos.Count(c =>
                c.AddCameraResultDto.Result == DeviceOperationResult.Success);
        }

        /// <summary>
        ///     Converts failed added camera configurations to a collection of FailedDevice objects.
        /// </summary>
        private static IEnumerable<FailedDeviceViewModel> ToFailedAddedCameras(
            IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            // Selects results whose camera was not added or whose password could not be set.
            return cameraInstallationResultDtos
                .Where(c => c.InstallationErrorCodes.CameraNotAdded || c.InstallationErrorCodes.FailedToSetCameraPassword)
                .Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        /// <summary>
        ///     Converts failed added camera configurations to a collection of FailedDevice objects.
        /// </summary>
        private static IEnumerable<FailedDeviceViewModel> ToFailedCamerasConnectedToDrive(
            IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            // Selects results flagged as not connected to the recording drive. A result with
            // several flags can appear in more than one of the three failure lists.
            return cameraInstallationResultDtos
                .Where(c => c.InstallationErrorCodes.CameraNotConnectedToDrive)
                .Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        /// <summary>
        ///     Converts failed camera configurations to a collection of FailedDevice objects.
        /// </summary>
        private static IEnumerable<FailedDeviceViewModel> ToFailedConfiguration(
            IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            // Selects any of the four VMD, motion-detection or metadata flags. Results that carry
            // only Canceled or CaptureFrequencyConfigurationFailed fall into none of the three
            // lists.
            return cameraInstallationResultDtos
                .Where(c => c.InstallationErrorCodes.GettingVmdConfigurationFailed ||
                            c.InstallationErrorCodes.MotionDetectionConfigurationFailed ||
                            c.InstallationErrorCodes.VmdInstallationFailed ||
                            c.InstallationErrorCodes.MetadataInstallationFailed)
                .Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        private static InstallationErrorCodes ToInstallationErrorCodes(
            InstallationErrorCodesDto installationErrorCodesDto)
        {
            // Copies all nine flags, including Canceled and CaptureFrequencyConfigurationFailed,
            // which no list filter uses.
            return new InstallationErrorCodes(installationErrorCodesDto.Canceled,
                installationErrorCodesDto.CameraNotAdded, installationErrorCodesDto.CameraNotConnectedToDrive,
                installationErrorCodesDto.VmdInstallationFailed, installationErrorCodesDto.GettingVmdConfigurationFailed,
                installationErrorCodesDto.MotionDetectionConfigurationFailed,
                installationErrorCodesDto.CaptureFrequencyConfigurationFailed,
                installationErrorCodesDto.FailedToSetCameraPassword,
                installationErrorCodesDto.MetadataInstallationFailed);
        }

        private static FailedDeviceViewModel ToFailedCameraViewModel(
            CameraInstallationResultDto cameraInstallationResultDto, InstallationErrorCodes installationErrorCodes)
        {
            // The name, address, MAC, model and result all come from AddCameraResultDto, and the
            // mapped error flags are attached alongside them.
            return new FailedDeviceViewModel(cameraInstallationResultDto.AddCameraResultDto.Name,
                cameraInstallationResultDto.AddCameraResultDto.Address,
                cameraInstallationResultDto.AddCameraResultDto.MacAddress,
                cameraInstallationResultDto.AddCameraResultDto.Model, cameraInstallationResultDto.AddCameraResultDto.Result, installationErrorCodes);
        }

        private static AddCameraDto ToAddCameraDto(DiscoveredDevice device)
        {
            // Builds the add-camera payload from the device's discovery fields, converting only
            // ApiMode.
            return new AddCameraDto(device.CommunicationAddress, device.HttpPort, device.VideoViewToken,
                device.SupportsDigest,
                device.Name, device.MacAddress, ToApiModeDto(device.ApiMode),
                device.IsPasswordProtected, device.HasMultipleViewAreas, device.InterfaceId);
        }
    }
}
