/*
 * Static mapping helpers between the client's discovery models and the DTOs exchanged with the
 * service API. Discovered devices and their view models become connection, install and camera
 * DTOs. Install results coming back are sorted into successes, devices that were not added, and
 * devices that were added but not fully configured. Enum values are translated between the two
 * layers, either by number or by explicit switches that throw on unknown members. Most methods
 * copy fields across one to one.
 */
using WindowsClientApi.Video.CameraInstallation;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Client.Configuration.Discovery.Private;
using Telvonex.Net;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.CameraInstallation;
using ApiMode = Telvonex.Net.ApiMode;

namespace Client.Configuration.Discovery;

public static class Converter
{
    /// <summary>
    /// Builds the request to set a device's tilt orientation, reusing the connection DTO as the
    /// target and taking the server id from it.
    /// </summary>
    public static SetTiltOrientationDto ToSetTiltOrientationDto(this DiscoveredDeviceConnectionDto discoveredDeviceConnection, string discoveryId, TiltOrientationType tiltOrientation)
    {
        return new SetTiltOrientationDto(
            discoveredDeviceConnection.ServerId,
            discoveredDeviceConnection,
            discoveryId,
            tiltOrientation);
    }

    public static DiscoveredCameraDto ToDiscoveredCameraDto(DiscoveredDevice device)
    {
        return new DiscoveredCameraDto(
            device.DeviceConnection,
            device.ApiMode.ToApiModeDto(),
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
            false);
    }

    /// <summary>
    /// Pairs the discovered device with the credentials given by the user. DeviceIdentifier is the
    /// Guid made for each instance when the DiscoveredDevice was built.
    /// </summary>
    public static DiscoveredDeviceConnectionDto ToDiscoveredDeviceConnectionDto(this DiscoveredDevice device, string username, string password)
    {
        Parameter.RequiresNotNull(device);
        return new DiscoveredDeviceConnectionDto(
            (Guid)device.ServerId,
            device.DeviceIdentifier,
            device.DeviceConnection,
            new DeviceCredentialsDto(username, password),
            device.ApiMode.ToApiModeDto(),
            device.MacAddress,
            device.AllowOtherSecurityMode);
    }

    public static InstallationResult ToInstallationResult(IList<CameraInstallationResultDto> cameraInstallationResultDto)
    {
        // A null list yields an empty result rather than an exception. Otherwise the same list
        // feeds three independent filters, so one entry can land in more than one list. For
        // example, a result with Success and a VmdInstallationFailed flag appears both as added
        // and as not configured.
        return cameraInstallationResultDto == null ? new InstallationResult() : new InstallationResult(
            ToFailedAddedCameras(cameraInstallationResultDto),
            ToFailedConfiguration(cameraInstallationResultDto),
            GetSuccessfullyAddedCameras(cameraInstallationResultDto));
    }

    public static CameraToInstallDto ToCameraToInstallDto(
        IDiscoveredDeviceViewModel deviceToConfigure,
        StorageIdentityDto storage,
        int? keepForDays,
        RecordingProfileParametersDto recordingProfileParameters,
        string description)
    {
        return new CameraToInstallDto(
            (Guid)deviceToConfigure.Device.ServerId,
            deviceToConfigure.SelectedSiteDesignerDevice?.Id,
            storage,
            keepForDays,
            recordingProfileParameters,
            description,
            deviceToConfigure.Device.DeviceConnection,
            deviceToConfigure.Device.VideoViewToken,
            deviceToConfigure.Device.Name,
            deviceToConfigure.Device.MacAddress,
            deviceToConfigure.Device.Model,
            deviceToConfigure.Device.ApiMode.ToApiModeDto(),
            deviceToConfigure.Device.IsPasswordProtected,
            deviceToConfigure.Device.HasMultipleViewAreas,
            deviceToConfigure.Device.DiscoveryId,
            deviceToConfigure.Device.AllowOtherSecurityMode,
            deviceToConfigure.Device.HttpsOptions);
    }

    /// <summary>
    /// Maps every view model to an install DTO and copies the result into a list, so the input
    /// sequence is enumerated once, here. The address sent is the view model's DisplayAddress text.
    /// Password, description and HTTPS options come from the view model, not from the underlying
    /// device.
    /// </summary>
    public static IReadOnlyList<DeviceToInstallDto> ToDeviceToInstallDtos(IEnumerable<IDiscoveredDeviceViewModel> devices)
    {
        return
            devices.Select(device => new DeviceToInstallDto(
                        (Guid)device.Device.ServerId,
                        device.SelectedSiteDesignerDevice?.Id,
                        device.Device.Name,
                        device.DisplayAddress.ToString(),
                        device.Password,
                        device.Description,
                        device.Device.DeviceConnection,
                        device.Device.ApiMode.ToApiModeDto(),
                        device.Device.MacAddress,
                        device.Device.DiscoveryId,
                        device.Device.AllowOtherSecurityMode,
                        device.HttpsOptions))
                .ToList();
    }

    public static ApiModeDto ToApiModeDto(this ApiMode apiMode)
    {
        // Enum.ToObject converts by underlying number, not by name, so ApiMode and ApiModeDto must
        // share values. A number with no matching member in the target type is returned as that
        // number, with no exception.
        return (ApiModeDto)Enum.ToObject(typeof(ApiModeDto), apiMode);
    }

    public static ApiMode ToApiMode(this ApiModeDto apiModeDto)
    {
        // The same numeric mapping in the other direction.
        return (ApiMode)Enum.ToObject(typeof(ApiMode), apiModeDto);
    }

    public static VideoEncoding[] ToVideoEncoding(VideoEncodingDto[] supportedVideoEncodings)
    {
        // Each element goes through the private switch below, so a single unknown encoding makes
        // the whole call throw.
        return supportedVideoEncodings.Select(ToVideoEncoding)
            .ToArray();
    }

    public static RecordingTypeDto ToRecordingTypeDto(RecordingType recordingType)
    {
        // Maps the four known values one to one. Any other value reaches the assertion failure
        // below.
        switch (recordingType)
        {
            case RecordingType.Unknown:
                return RecordingTypeDto.Unknown;
            case RecordingType.MotionDetection:
                return RecordingTypeDto.MotionDetection;
            case RecordingType.Continuous:
                return RecordingTypeDto.Continuous;
            case RecordingType.None:
                return RecordingTypeDto.None;
        }
        throw Asserter.FailException("Missing conversion of recording type: {0}", recordingType);
    }

    private static IEnumerable<AddCameraResultDto> GetSuccessfullyAddedCameras(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
    {
        // Selects by Result alone, so error flags on the same entry don't exclude it.
        return
            cameraInstallationResultDtos.Where(c => c.AddCameraResultDto.Result == DeviceOperationResult.Success)
                .Select(c => c.AddCameraResultDto)
                .ToList();
    }

    private static IEnumerable<IFailedDeviceViewModel> ToFailedAddedCameras(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
    {
        // An entry counts as not added when the camera add failed or its password could not be
        // set. The other flags don't select it here, though every flag is still copied into the
        // view model.
        return cameraInstallationResultDtos
            .Where(c => c.InstallationErrorCodes.CameraNotAdded || c.InstallationErrorCodes.FailedToSetCameraPassword)
            .Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
    }

    private static IEnumerable<IFailedDeviceViewModel> ToFailedConfiguration(IEnumerable<CameraInstallationResultDto> cameraInstallationResultDtos)
    {
        // An entry counts as not configured when any of the four detection or metadata steps
        // failed. Canceled, CaptureFrequencyConfigurationFailed, DuplicateDevice or
        // MaxVideoSourcesReached on their own place an entry in neither failure list.
        return cameraInstallationResultDtos
            .Where(c => c.InstallationErrorCodes.GettingVmdConfigurationFailed
                || c.InstallationErrorCodes.MotionDetectionConfigurationFailed
                || c.InstallationErrorCodes.VmdInstallationFailed
                || c.InstallationErrorCodes.MetadataInstallationFailed)
            .Convert(res => ToFailedCameraViewModel(res, ToInstallationErrorCodes(res.InstallationErrorCodes)));
    }

    private static InstallationErrorCodes ToInstallationErrorCodes(InstallationErrorCodesDto installationErrorCodesDto)
    {
        // Copies the ten flags by position, so this argument order has to match the parameter
        // order of the InstallationErrorCodes constructor.
        return new InstallationErrorCodes(
            installationErrorCodesDto.Canceled,
            installationErrorCodesDto.CameraNotAdded,
            installationErrorCodesDto.VmdInstallationFailed,
            installationErrorCodesDto.GettingVmdConfigurationFailed,
            installationErrorCodesDto.MotionDetectionConfigurationFailed,
            installationErrorCodesDto.CaptureFrequencyConfigurationFailed,
            installationErrorCodesDto.FailedToSetCameraPassword,
            installationErrorCodesDto.MetadataInstallationFailed,
            installationErrorCodesDto.DuplicateDevice,
            installationErrorCodesDto.MaxVideoSourcesReached
        );
    }

    private static FailedDeviceViewModel ToFailedCameraViewModel(CameraInstallationResultDto cameraInstallationResultDto, InstallationErrorCodes installationErrorCodes)
    {
        // Name, address, MAC, model and result code are taken from the add result, so a failed
        // entry shows whatever the service reported for it.
        return new FailedDeviceViewModel(
             cameraInstallationResultDto.AddCameraResultDto.Name,
             cameraInstallationResultDto.AddCameraResultDto.Address,
             cameraInstallationResultDto.AddCameraResultDto.MacAddress,
             cameraInstallationResultDto.AddCameraResultDto.Model,
             cameraInstallationResultDto.AddCameraResultDto.Result,
             installationErrorCodes
         );
    }

    private static VideoEncoding ToVideoEncoding(VideoEncodingDto videoEncodingDto)
    {
        // Unlike ToRecordingTypeDto, an unmapped value here throws ArgumentOutOfRangeException
        // carrying that value.
        switch (videoEncodingDto)
        {
            case VideoEncodingDto.H264:
                return VideoEncoding.H264;
            case VideoEncodingDto.H265:
                return VideoEncoding.H265;
            case VideoEncodingDto.MJPG:
                return VideoEncoding.Mjpg;
            case VideoEncodingDto.AV1:
                return VideoEncoding.Av1;
            case VideoEncodingDto.H264Event:
                return VideoEncoding.H264_Event;
            case VideoEncodingDto.MJPG_Event:
                return VideoEncoding.Mjpg_Event;
            default:
                throw new ArgumentOutOfRangeException(nameof(videoEncodingDto), videoEncodingDto, null);
        }
    }
}
