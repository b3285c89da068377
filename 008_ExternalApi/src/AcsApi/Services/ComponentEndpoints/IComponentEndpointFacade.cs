using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.ComponentEndpoints.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.ComponentEndpoints
{
    /// <summary>
    /// Contract for registering component endpoints.
    /// </summary>
    [ServiceContract]
    public interface IComponentEndpointFacade
    {
        /// <summary>
        /// Sets endpoints for a component. If endpoint already exists, the settings are updated.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="componentId">Identifier of the component.</param>
        /// <param name="endpoints">The endpoints to set.</param>
        [HttpPost]
        Task SetEndpointsAsync(string componentId, IReadOnlyList<EndpointDto> endpoints, CancellationToken ct);
    }
}
