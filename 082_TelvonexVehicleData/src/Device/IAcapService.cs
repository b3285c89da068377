using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Device.Model;

namespace Telvonex.Vehicle.Data.Device;

/// <summary>
/// Gets acap information from Telvonex devices.
/// </summary>
public interface IAcapService : ICache
{
    /// <summary>
    /// Gets the owner authentication key from the supplied device and acap application.
    /// </summary>
    /// <param name="deviceId">The id of the device.</param>
    /// <param name="acapApplication">The acap application.</param>
    Task<Acap> GetDeviceAcapInformationAsync(string deviceId, AcapApplication acapApplication, CancellationToken ct);
}
