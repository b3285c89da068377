namespace Telvonex.Vehicle.Data.Common;

/// <summary>
/// Contains methods to assist with the ACS components
/// </summary>
public interface IServiceHelper
{
    /// <summary>
    /// Stops a service by a given name.
    /// </summary>
    /// <param name="serviceName">The name of the service.</param>
    void StopService(string serviceName);

    /// <summary>
    /// Gets the ACS API Version
    /// </summary>
    Task<bool> GetAcsApiVersionAsync(CancellationToken ct);
}
