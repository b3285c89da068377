using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Common.SirenAndLight
{
    /// <summary>
    /// The siren and light profiles of devices.
    /// </summary>
    [ServiceContract]
    public interface ISirenAndLightFacade
    {
        /// <summary>
        /// The names of the siren and light profiles of the device.
        /// </summary>
        Task<IReadOnlyList<string>> GetProfilesAsync(IdDto deviceId, CancellationToken ct);
    }
}
