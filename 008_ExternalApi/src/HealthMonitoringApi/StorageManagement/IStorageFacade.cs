namespace ExternalApi.HealthMonitoringApi.StorageManagement;

using global::System.Collections.Generic;
using global::System.Threading;
using global::System.Threading.Tasks;
using global::System.ServiceModel;
using ExternalApi.HealthMonitoringApi.StorageManagement.Dto;
using Telvonex.Remoting.Common;

/// <summary>
/// Service contract for storage health; each read operation is exposed for both GET and POST and
/// takes a token so a client can abandon a long query.
/// </summary>
[ServiceContract]
public interface IStorageFacade
{
    /// <summary>
    ///     Retrieve configured system storage configurations.
    /// </summary>
    /// <remarks>
    ///     Combines 'Quota' and 'StorageInfo' into a single data type.
    /// </remarks>
    [HttpGet, HttpPost]
    Task<IList<StorageConfigurationDto>> GetStorageConfigurationsAsync(CancellationToken ct);

    /// <summary>
    ///     Retrieve state of availability, memory attachment and lifespan.
    /// </summary>
    [HttpGet, HttpPost]
    Task<IList<StorageStateDto>> GetStorageStatesAsync(CancellationToken ct);
}
