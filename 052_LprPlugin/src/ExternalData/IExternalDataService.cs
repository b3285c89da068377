/*
 * Declares registering devices as external data sources, fetching and caching the source list,
 * extracting a device number from an id, and posting license plate data.
 */
using System.Threading;
using System.Threading.Tasks;
using Lpr.Plugin.DeviceEvents;
using Lpr.Plugin.LicensePlateEvents;

namespace Lpr.Plugin.ExternalData
{
    public interface IExternalDataService
    {
        string GetDeviceIdNumber(string deviceId, char delimiter, int indexOfArrayToReturn);
        Task<bool> AddExternalDataSourceAsync(string deviceId, CancellationToken ct);
        Task<bool> GetAndCacheExternalDataSourceListAsync(CancellationToken ct);
        Task AddExternalDataAsync(LicensePlateData licensePlateData, CancellationToken ct);
    }
}
