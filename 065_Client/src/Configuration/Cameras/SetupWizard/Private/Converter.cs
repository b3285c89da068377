/*
 * Translates between the camera setup wizard's models and the WindowsClientApi transfer objects in
 * both directions, with no state of its own. Drive descriptions travel as DTOs whose sizes are
 * strings, so they are parsed and formatted with the invariant culture on each side, and the two
 * private and public DriveType overloads mirror each other. Camera install requests are built from
 * discovered cameras plus their chosen drive and retention. The per-camera installation outcomes
 * that come back are split into three failure groups and a success count for the wizard's result
 * page.
 */
using Client.Configuration.Discovery;
using Client.Configuration.Discovery.Private;
using Client.Discovery;
using InstallationResult = Client.Discovery.InstallationResult;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.Video.CameraInstallation;
using DriveTypeDto = WindowsClientApi.Video.Recording.DriveTypeDto;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public static class Converter
    {
        /// <summary>
        /// The camera must not be null. User name and password come from the caller rather than
        /// from the camera, so any credential pair can be matched to a discovered camera. The
        /// address used here is always CommunicationAddress, even when the camera has UseHostName
        /// set.
        /// </summary>
        public static ConnectionInfoDto ToConnectionInfoDto(DiscoveredCamera camera, string userName, string password)
        {
            Parameter.RequiresNotNull(camera);

            return new ConnectionInfoDto(camera.ServerId,
                                         camera.DeviceIdentifier,
                                         camera.CommunicationAddress,
                                         camera.HttpPort,
                                         camera.UniqueId,
                                         camera.SerialNumber,
                                         userName,
                                         password,
                                         camera.SupportsDigest,
                                         camera.InterfaceId);
        }

        /// <summary>
        /// The DTO carries both sizes as strings. They are parsed with the invariant culture, so
        /// "1024" becomes 1024L regardless of the user's locale. A null string, a non-numeric
        /// string, or a value beyond the long range makes long.Parse throw, and nothing here
        /// catches it.
        /// </summary>
        public static DriveInfoData Convert(WindowsClientApi.Video.Recording.DriveInfoDataDto driveInfoDataDto)
        {
            return new DriveInfoData(driveInfoDataDto.RootPath,
                driveInfoDataDto.RecordingPath,
                Convert(driveInfoDataDto.DriveType),
                long.Parse(driveInfoDataDto.AccountSize, CultureInfo.InvariantCulture),
                long.Parse(driveInfoDataDto.AccountSizeFree, CultureInfo.InvariantCulture),
                driveInfoDataDto.Name,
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
        /// The list is built eagerly. Only root path and credentials survive into each AddDriveDto;
        /// sizes, flags and type are dropped.
        /// </summary>
        public static IList<AddDriveDto> ToDriveInfoDataDtos(IEnumerable<DriveInfoData> selectedDrives)
        {
            return selectedDrives.Select(ToDriveInfoDataDto).ToList();
        }

        public static AddDriveDto ToDriveInfoDataDto(DriveInfoData driveInfoData)
        {
            return new AddDriveDto(driveInfoData.RootPath, driveInfoData.UserName, driveInfoData.Password);
        }

        /// <summary>
        /// Sizes are formatted with the invariant culture so that the parse in the overload above
        /// reads them back unchanged, for example TotalSize 500 gives "500" and then 500. Two of
        /// the arguments are fixed to true instead of being taken from driveInfoData.
        /// </summary>
        public static WindowsClientApi.Video.Recording.DriveInfoDataDto Convert(DriveInfoData driveInfoData)
        {
            return new WindowsClientApi.Video.Recording.DriveInfoDataDto(driveInfoData.RootPath,
                driveInfoData.RecordingPath,
                Convert(driveInfoData.DriveType),
                driveInfoData.TotalSize.ToString(CultureInfo.InvariantCulture),
                driveInfoData.TotalFreeSpace.ToString(CultureInfo.InvariantCulture),
                driveInfoData.Name,
                driveInfoData.HasAccessToRecordingPath,
                driveInfoData.IsSelected,
                true,
                driveInfoData.IsAvailableSizeBelowMinimum,
                driveInfoData.IsAccountSizeBelowMinimum,
                driveInfoData.UserName,
                driveInfoData.Password,
                true);
        }

        /// <summary>
        /// This is a one-to-one mapping onto the DTO enum. Any value outside the seven named
        /// members, such as an integer cast to DriveType, throws ArgumentOutOfRangeException. The
        /// private overload at the end of the class performs the inverse.
        /// </summary>
        public static DriveTypeDto Convert(DriveType driveType)
        {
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
                    throw new ArgumentOutOfRangeException("driveType");
            }
        }

        /// <summary>
        /// Each NetworkCredential contributes only its UserName and Password; its domain is not
        /// carried over.
        /// </summary>
        public static IList<CredentialDto> ToCredentialsDto(IList<NetworkCredential> knownCredentials)
        {
            return knownCredentials.Select(ToCredentialDto).ToList();
        }

        /// <summary>
        /// Each camera keeps its own drive and days-to-keep value. The whole sequence is
        /// materialised into a list before returning.
        /// </summary>
        public static IList<CameraToInstallDto> ToCameraToInstallDtos(IEnumerable<CameraToInstall> camerasToInstall)
        {
            return camerasToInstall.Select(ToCameraToInstallDto).ToList();
        }

        /// <summary>
        /// A null result list yields the parameterless InstallationResult. Otherwise the list is
        /// walked four times, once per group and once for the count. A camera whose flags fall into
        /// several groups appears in each; for example, CameraNotAdded and VmdInstallationFailed
        /// together put it in both the added-failed and the configuration-failed lists.
        /// </summary>
        public static InstallationResult ToInstallationResult(IList<CameraInstallationResultDto> cameraInstallationResultDto)
        {
            return cameraInstallationResultDto != null
                ? new InstallationResult(ToFailedAddedCameras(cameraInstallationResultDto), ToFailedCamerasConnectedToDrive(cameraInstallationResultDto), ToFailedConfiguration(cameraInstallationResultDto), CountSuccessfullyAddedCameras(cameraInstallationResultDto))
                : new InstallationResult();
        }

        public static SetTiltOrientationDto ToSetTiltOrientationDto(ConnectionInfoDto connectionInfo, TiltOrientationType tiltOrientation)
        {
            return new SetTiltOrientationDto { ConnectionInfo = connectionInfo, TiltOrientation = tiltOrientation };
        }

        /// <summary>
        /// Success is judged only by the add result being Ok, independent of any error flags. A
        /// camera can therefore be counted here and also listed in a failure group.
        /// </summary>
        private static int CountSuccessfullyAddedCameras(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            return cameraInstallationResultDtos.Count(c => c.AddCameraResultDto.Result == WindowsClientApi.DeviceHandling.Devices.DeviceOperationResult.Ok);
        }

        /// <summary>
        /// A failure to set the camera password is grouped with failures to add the camera.
        /// </summary>
        private static IEnumerable<FailedCameraViewModel> ToFailedAddedCameras(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            return cameraInstallationResultDtos.Where(c => c.InstallationErrorCodes.CameraNotAdded || c.InstallationErrorCodes.FailedToSetCameraPassword).Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        /// <summary>
        /// This group holds cameras that were processed but could not be attached to their
        /// recording drive.
        /// </summary>
        private static IEnumerable<FailedCameraViewModel> ToFailedCamerasConnectedToDrive(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            return cameraInstallationResultDtos.Where(c => c.InstallationErrorCodes.CameraNotConnectedToDrive).Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        private static IEnumerable<FailedCameraViewModel> ToFailedConfiguration(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
        {
            // Seven configuration-related flags select this group. No group tests Canceled, so a
            // camera whose only flag is Canceled appears in no failure list at all.
            return cameraInstallationResultDtos.Where(c => c.InstallationErrorCodes.FailedToEnableMotionDetection ||
                                                           c.InstallationErrorCodes.GettingVmdConfigurationFailed ||
                                                           c.InstallationErrorCodes.MotionDetectionConfigurationFailed ||
                                                           c.InstallationErrorCodes.CaptureFrequencyConfigurationFailed ||
                                                           c.InstallationErrorCodes.VmdInstallationFailed ||
                                                           c.InstallationErrorCodes.FailedToEnableContinuousRecording ||
                                                           c.InstallationErrorCodes.MetadataInstallationFailed).Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
        }

        /// <summary>
        /// All eleven flags are copied field for field, including Canceled and those not used for
        /// grouping. The failed-camera view model therefore sees the complete error picture.
        /// </summary>
        private static InstallationErrorCodes ToInstallationErrorCodes(InstallationErrorCodesDto installationErrorCodesDto)
        {
            return new InstallationErrorCodes(installationErrorCodesDto.Canceled,
                                              installationErrorCodesDto.CameraNotAdded,
                                              installationErrorCodesDto.CameraNotConnectedToDrive,
                                              installationErrorCodesDto.VmdInstallationFailed,
                                              installationErrorCodesDto.GettingVmdConfigurationFailed,
                                              installationErrorCodesDto.MotionDetectionConfigurationFailed,
                                              installationErrorCodesDto.CaptureFrequencyConfigurationFailed,
                                              installationErrorCodesDto.FailedToEnableMotionDetection,
                                              installationErrorCodesDto.FailedToSetCameraPassword,
                                              installationErrorCodesDto.FailedToEnableContinuousRecording,
                                              installationErrorCodesDto.MetadataInstallationFailed);
        }

        /// <summary>
        /// Name, address and serial number are taken from the add result, not from the original
        /// request.
        /// </summary>
        private static FailedCameraViewModel ToFailedCameraViewModel(CameraInstallationResultDto cameraInstallationResultDto, InstallationErrorCodes installationErrorCodes)
        {
            return new FailedCameraViewModel(cameraInstallationResultDto.AddCameraResultDto.Name,
                                                 cameraInstallationResultDto.AddCameraResultDto.Address,
                                                 cameraInstallationResultDto.AddCameraResultDto.SerialNumber,
                                                 installationErrorCodes);
        }

        private static CameraToInstallDto ToCameraToInstallDto(CameraToInstall cameraToInstall)
        {
            // The disk is reduced through ToDriveInfoDataDto, so only its root path and
            // credentials reach the DTO.
            return new CameraToInstallDto { Camera = ToAddCameraDto(cameraToInstall.Camera), Drive = ToDriveInfoDataDto(cameraToInstall.Disk), DaysToKeep = cameraToInstall.DaysToKeep };
        }

        private static AddCameraDto ToAddCameraDto(DiscoveredCamera camera)
        {
            // When UseHostName is true, the host name is sent as the camera address; otherwise
            // CommunicationAddress is used. This is the only conversion here that honours that
            // choice.
            return new AddCameraDto(camera.UseHostName ? camera.HostName : camera.CommunicationAddress,
                                        camera.HttpPort,
                                        camera.VideoSource,
                                        camera.SupportsDigest,
                                        camera.Name,
                                        camera.SerialNumber,
                                        camera.IsPasswordProtected,
                                        camera.HasMultipleViewAreas,
                                        camera.InterfaceId);
        }

        private static CredentialDto ToCredentialDto(NetworkCredential networkCredential)
        {
            return new CredentialDto(networkCredential.UserName, networkCredential.Password);
        }

        /// <summary>
        /// This is the inverse of the public DriveType mapping and feeds the parse direction in
        /// Convert(DriveInfoDataDto). An unknown DTO value throws ArgumentOutOfRangeException.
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
                    throw new ArgumentOutOfRangeException("driveTypeDto");
            }
        }
    }
}
