using Client.Common.Cameras;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Management;
using Client.Management.AssignIP.Data;
using Client.Management.Common.Devices;
using Client.Views.OnScreenControl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using CA.Core;
using WindowsClientApi.DeviceHandling.AssignIp;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Common.Cameras.Data
{
    /// <summary>
    ///     This class contains static mapping logic of Dto => and <= DO
    /// </summary>
    public static class DtoDOConverter
    {
        /// <summary>
        /// Convert a <see cref="DeviceDto"/> into a <see cref="DeviceModel"/>
        /// </summary>
        /// <param name="dto">The <see cref="DeviceDto"/> to convert</param>
        public static DeviceModel ConvertToDeviceModel(DeviceDto dto)
        {
            // Names always starts empty. Null entries in VideoViews stay null, and a null
            // VideoViews list makes Select throw.
            return
                new DeviceModel(dto.Id, dto.Version, dto.ServerId)
                {
                    DeviceConnection = dto.DeviceConnection,
                    Model = dto.Model,
                    Manufacturer = dto.Manufacturer,
                    ProductType = dto.ProductType,
                    VideoViews = dto.VideoViews.Select(ToVideoView).ToList(),
                    VideoSourceCount = dto.VideoSourceCount,
                    ViewCount = dto.ViewCount,
                    MacAddress = dto.MacAddress,
                    FirmwareVersion = new SoftwareVersion(dto.FirmwareVersion),
                    NetworkSettings = Management.AssignIP.Data.DtoDOConverter.ConvertToNetworkSettings(dto.NetworkSettings),
                    Names = new List<string>(),
                    LinkAddress = dto.LinkAddress,
                    NetworkStatus = dto.NetworkStatus,
                    MaintenanceStatus = dto.MaintenanceStatus,
                    OnScreenControls = DtoDoConverter.ConvertToDeviceFeatureGroup(dto.OnScreenControls),
                    ApiMode = dto.ApiMode
                };
        }

        /// <summary>
        /// Convert a <see cref="SetIPSettings"/> object into a DTO (<see cref="DeviceIPSettingsDto"/>)
        /// </summary>
        /// <param name="device">The settings to convert</param>
        public static DeviceIPSettingsDto ConvertToDeviceIPSettingsDto(SetIPSettings device)
        {
            return new DeviceIPSettingsDto(
                device.DeviceId,
                device.UseDhcp,
                device.IpAddress,
                device.SubnetMask,
                device.DefaultRouter);
        }

        /// <summary>
        /// Convert a list of <see cref="SetIPSettings"/> objects into a list of DTOs (<see cref="DeviceIPSettingsDto"/>)
        /// </summary>
        /// <param name="devices">The list of <see cref="SetIPSettings"/> objects to convert</param>
        public static IList<DeviceIPSettingsDto> ConvertToDeviceIPSettingsDtoList(IList<SetIPSettings> devices)
        {
            // Keeps the input order. A null list throws ArgumentNullException.
            return devices.Select(ConvertToDeviceIPSettingsDto).ToList();
        }

        /// <summary>
        /// Convert a list of <see cref="CameraModel"/> objects into a list of <see cref="CameraConfigDto"/>
        /// </summary>
        /// <param name="cameras">The cameras to convert</param>
        /// <returns>A list of <see cref="CameraConfigDto"/> objects</returns>
        public static IList<CameraConfigDto> ConvertToCameraDtoList(IList<CameraModel> cameras)
        {
            // Keeps the input order. A null list throws ArgumentNullException.
            return cameras.Select(ConvertToCameraConfigDto).ToList();
        }

        /// <summary>
        /// Convert a <see cref="CameraModel"/> into a <see cref="CameraConfigDto"/>
        /// </summary>
        /// <param name="camera">The camera to convert</param>
        /// <returns>A <see cref="CameraConfigDto"/></returns>
        public static CameraConfigDto ConvertToCameraConfigDto(CameraModel camera)
        {
            ArgumentNullException.ThrowIfNull(camera, nameof(camera));

            // A device without an Id is sent as 0.
            var deviceId = camera.Device.Id.GetValueOrDefault();

            // The connection is cloned so the DTO cannot alter the model. Credentials are always
            // empty strings and the boolean flags are always false. Demo cameras send the fixed
            // MAC text.
            return new CameraConfigDto(
                (DeviceConnection)camera.Device.DeviceConnection.Clone(),
                new DeviceCredentialsDto(string.Empty, string.Empty),
                false,
                camera.ServerId,
                camera.Id,
                camera.Version,
                deviceId,
                camera.Name,
                camera.Description,
                camera.Device.Model,
                false,
                false,
                ToVideoViewDto(camera.VideoView),
                camera.Device.VideoSourceCount,
                camera.IsDemoCamera ? DemoDeviceConstants.MacAddress : camera.Device.MacAddress,
                camera.IsEnabled,
                Management.AssignIP.Data.DtoDOConverter.ConvertToNetworkSettingsDto(camera.Device.NetworkSettings),
                camera.Device.ApiMode);
        }

        public static MinimalCameraViewModel ConvertToMinimalCameraViewModel(CameraModel camera)
        {
            ArgumentNullException.ThrowIfNull(camera, nameof(camera));

            return new MinimalCameraViewModel(camera.Id, camera.Version, camera.ServerId, camera.Name);
        }

        public static CameraIdDto ConvertToCameraIdDto(this CameraModel camera)
        {
            // A missing Id is reported against the camera argument.
            if (!camera.Id.HasValue)
            {
                throw new ArgumentNullException(nameof(camera));
            }

            return new CameraIdDto(camera.ServerId, camera.Id.Value);
        }

        private static VideoView ToVideoView(VideoViewDto videoViewDto)
        {
            // Null maps to null.
            return videoViewDto == null
                ? null
                : new VideoView(videoViewDto.Token, videoViewDto.Name);
        }

        private static VideoViewDto ToVideoViewDto(VideoView videoView)
        {
            // Null maps to null.
            return videoView == null
                ? null
                : new VideoViewDto(videoView.Token, videoView.Name);
        }
    }
}
