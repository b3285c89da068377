using Telvonex.Vehicle.Data.ExternalData.Model;

namespace Telvonex.Vehicle.Data.ExternalData;

/// <summary>
/// External data service that can add and retrieve external data from telvonex acap.
/// </summary>
public interface IExternalDataService
{
    /// <summary>
    /// Add external data to telvonex acap using the request (overload)
    /// </summary>
    /// <param name="request">AddExternalDataRequest</param>
    /// <param name="ct">Cancellation token</param>
    Task AddExternalDataAsync(AddExternalDataRequest request, CancellationToken ct);

    /// <summary>
    /// Add external data source to telvonex acap
    /// </summary>
    /// <param name="deviceId">The device Id</param>
    /// <param name="ct">Cancellation token</param>
    Task<bool> AddExternalDataSourceAsync(string deviceId, CancellationToken ct);

    /// <summary>
    /// Get telvonex external data source and store all the data inside. 
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    /// <returns>True on success</returns>
    Task<bool> GetAndCacheExternalDataSourceListAsync(CancellationToken ct);

    /// <summary>
    /// Post external data settings to Telvonex devices that have acap installed, Only LicensePlate (Text) is supported
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    /// <returns>Task</returns>
    Task AddExternalDataSearchOptionsAsync(CancellationToken ct);

    /// <summary>
    /// Get External Data Settings from device id or from cached, if forceRefresh is false or if the cache is empty
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    /// <returns>ExternalDataSettings</returns>
    Task<ExternalDataSettings> GetExternalDataSettingsAsync(CancellationToken ct);

    /// <summary>
    ///  Remove external data source from telvonex acap
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    Task<bool> RemoveExternalDataSourceAsync(RemoveExternalDataSourceRequest request, CancellationToken ct);
}
