using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Video.ExternalData
{
    /// <summary>
    /// Pushes external data into the system. The call returns nothing.
    /// </summary>
    [ServiceContract]
    public interface IExternalDataFacade
    {
        /// <summary>
        /// Adds new external data
        /// </summary>
        /// <param name="addExternalDataRequest">Adding New External Data</param>
        Task AddExternalDataAsync(AddExternalDataRequestDto addExternalDataRequest, CancellationToken ct);
    }
}
