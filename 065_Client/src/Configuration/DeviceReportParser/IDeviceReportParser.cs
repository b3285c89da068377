/*
 * Contract for turning a device report file's raw bytes into device records.
 */
using System.Collections.Generic;

namespace Client.Configuration.DeviceReportParser
{
    public interface IDeviceReportParser
    {
        List<DeviceReportDeviceData> TryParse(byte[] deviceReportFileContent);
    }
}
