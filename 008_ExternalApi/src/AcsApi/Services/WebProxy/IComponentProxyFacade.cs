using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.WebProxy.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.WebProxy
{
    /// <summary>
    /// Contract for web proxying requests to components.
    /// </summary>
    [ServiceContract]
    public interface IComponentProxyFacade
    {
        /// <summary>
        /// Makes an request to the specified component path with the specified headers and returns the response.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="componentId">The component identifier of the target component.</param>
        /// <param name="path">The path to request. Must start with a "/".</param>
        /// <param name="method">A valid HTTP method.</param>
        /// <param name="headers">(optional) HTTP headers to be added to request. Some headers will be set by the server, and the values provided here will be ignored.</param>
        /// <param name="payload">(optional) Content payload of the response. Can be any object that can serialize into into JSON.</param>
        /// <returns>The component response to the request.</returns>
        [HttpPost]
        Task<ComponentProxyResponseDto> SendHttpRequestAsync(string componentId, string path, string method, IReadOnlyDictionary<string, string> headers, object payload, CancellationToken ct);
    }
}
