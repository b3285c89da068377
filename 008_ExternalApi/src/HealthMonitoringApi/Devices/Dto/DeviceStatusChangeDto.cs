/*
 * Records one device status transition as old and new status with their errors, plus a timestamp
 * string. All values are stored as passed, so nothing here checks that old and new differ.
 */
namespace ExternalApi.HealthMonitoringApi.Devices.Dto
{
    public class DeviceStatusChangeDto
    {
        public DeviceStatusChangeDto(
            int deviceId,
            DeviceStatusDto oldStatus,
            DeviceErrorDto oldError,
            DeviceStatusDto newStatus,
            DeviceErrorDto newError,
            string timestamp)
        {
            DeviceId = deviceId;
            OldStatus = oldStatus;
            OldError = oldError;
            NewStatus = newStatus;
            NewError = newError;
            Timestamp = timestamp;
        }

        public int DeviceId { get; }
        public DeviceStatusDto OldStatus { get; }
        public DeviceErrorDto OldError { get; }
        public DeviceStatusDto NewStatus { get; }
        public DeviceErrorDto NewError { get; }
        public string Timestamp { get; }
    }
}
