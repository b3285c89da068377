/*
 * Produces DeviceReport.csv for the system report. Cached devices are filtered to those whose
 * network status is not Unauthorized, and only their IDs are handed to the device reporting
 * service. That service builds the CSV text, which is then written to the report folder.
 */
namespace Client.Application.DiagnosticsReport.Private.Process.Plugins
{
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Threading.Tasks;
  using Telvonex.SystemReport;
  using Telvonex.SystemReport.Utilities;
  using CA.Core.SystemReport.Attributes;
  using Client.Management.DeviceManagement.List.DeviceList;
  using Client.Management.DeviceReporting;
  using WindowsClientApi.DeviceHandling.Devices;

  /// <summary>
  /// A system report plugin, causing the device report to be included in the system report.
  /// </summary>
  [ClientInformation]
  internal class DeviceReportPlugin : ISystemReportPlugin
  {
    private readonly IDeviceCache deviceCache;
    private readonly IDeviceReportingService deviceReportingService;
    private readonly IFileSystemOperations fileSystemOperations;

    public DeviceReportPlugin(IDeviceCache deviceCache, IDeviceReportingService deviceReportingService, IFileSystemOperations fileSystemOperations)
    {
      this.deviceCache = deviceCache;
      this.deviceReportingService = deviceReportingService;
      this.fileSystemOperations = fileSystemOperations;
    }

    public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
      // ToList copies the cache's devices before filtering, so the query works on a fixed
      // snapshot. For example, three cached devices with one Unauthorized yield a list of two IDs.
      var filteredDevices = this.deviceCache.Devices.ToList()
        .Where(device => device.NetworkStatus != NetworkStatus.Unauthorized)
        .Select(device => device.DeviceId)
        .ToList();

      var csv = await this.deviceReportingService.CreateReportAsStringAsync(filteredDevices, ct);

      var csvFilePath = Path.Combine(reportParameters.DestinationFolder, "DeviceReport.csv");
      this.fileSystemOperations.TryCreateTextFile(csvFilePath, csv);
    }
  }
}
