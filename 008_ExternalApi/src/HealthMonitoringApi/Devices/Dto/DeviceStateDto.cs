/*
 * Current state of one device: its status, its error and the states of its cameras.
 */
namespace ExternalApi.HealthMonitoringApi.Devices.Dto
{
    public class DeviceStateDto
    {
        /// <summary>
        /// The cameras list type is written with global:: so that System resolves to the framework
        /// namespace, not ExternalApi.HealthMonitoringApi.System.
        /// </summary>
        public DeviceStateDto(int deviceId, DeviceStatusDto status, DeviceErrorDto error, global::System.Collections.Generic.IList<CameraStateDto> cameras)
        {
            DeviceId = deviceId;
            Status = status;
            Error = error;
            Cameras = cameras;
        }
        public int DeviceId { get; }
        public DeviceStatusDto Status { get; }
        public DeviceErrorDto Error { get; }
        public global::System.Collections.Generic.IList<CameraStateDto> Cameras { get; }
    }
}
