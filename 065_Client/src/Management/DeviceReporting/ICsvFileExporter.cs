/*
 * Declares a CSV export of device report data for the chosen information types, either written to
 * a file at a path or returned as a string.
 */
using System.Collections.Generic;
using WindowsClientApi.Services.DeviceReporting;

namespace Client.Management.DeviceReporting
{
    public interface ICsvFileExporter
    {
        void Export(IList<InformationType> informationTypes, IEnumerable<DeviceReportDataDto> responses, string path);

        string ExportAsString(IList<InformationType> informationTypes, IEnumerable<DeviceReportDataDto> responses);
    }
}
