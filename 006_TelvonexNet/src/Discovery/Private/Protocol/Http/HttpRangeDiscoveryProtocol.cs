/*
 * Discovers HTTP devices by probing every address in a set of IP ranges. SearchAsync starts one
 * task per range, and each range starts one task per address, so every address is probed at the
 * same time and SearchAsync completes when all of them finish. For each address the code looks up
 * the network interface that reaches it, builds a VapixDevice, and reads the requested parameters
 * through the HTTP throttler at low priority. Each usable answer becomes an HttpDeviceResponse
 * that is reported to the partial result as soon as it exists, so callers see devices while the
 * search is still running.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Net.Http;
using Telvonex.Net.NetworkInterfaceLocator;
using Telvonex.Vapix;
using Telvonex.Vapix.Param;

namespace Telvonex.Net.Discovery.Private.Protocol.Http
{
    internal class HttpRangeDiscoveryProtocol : IHttpRangeDiscoveryProtocol
    {
        #region Constructors

        public HttpRangeDiscoveryProtocol(
            IParamClient paramClient,
            IHttpThrottler httpThrottler,
            INetworkInterfaceLocator networkInterfaceLocator)
        {
            this.paramClient = paramClient;
            this.httpThrottler = httpThrottler;
            this.networkInterfaceLocator = networkInterfaceLocator;
        }

        #endregion

        #region Public 'Methods/Operators'

        /// <summary>
        ///     Do a search for HTTP devices in the search ranges.
        /// </summary>
        /// <param name="rangeSearchParameters">The search parameters to use.</param>
        /// <param name="partialResult">The object that will can report a DeviceDiscovered event.</param>
        /// <param name="ct">The token to cancel the async task.</param>
        /// <returns>The running task.</returns>
        public async Task SearchAsync(
            HttpRangeSearchParameters rangeSearchParameters,
            IPartialResult<HttpDeviceResponse> partialResult,
            CancellationToken ct)
        {
            // Both arguments are checked before any task starts, so a null argument fails the call
            // before any address is probed.
            Parameter.RequiresNotNull(rangeSearchParameters);
            Parameter.RequiresNotNull(partialResult);

            var searchTasks = new List<Task>();

            foreach (var ipRange in rangeSearchParameters.IPRanges)
            {
               searchTasks.Add(this.SearchRangeAsync(
                ipRange, 
                rangeSearchParameters.HttpPort, 
                rangeSearchParameters.Credentials, 
                rangeSearchParameters.ParameterNames,
                partialResult, 
                ct));
            }

            // HttpClient throttels the max amount of connections on each endpoint.
            // No need to throttle the number of tasks
            await TaskEx.WhenAll(searchTasks);
        }

        /// <summary>
        /// Enumerates the range and starts a probe for each address without waiting between them;
        /// an empty range yields a task that completes at once.
        /// </summary>
        private async Task SearchRangeAsync(IPRange ipRange, 
            int port, 
            NetworkCredential credentials, 
            IList<string> parameterNames, 
            IPartialResult<HttpDeviceResponse> partialResult, 
            CancellationToken ct)
        {
            var searchTasks = new List<Task>();

            foreach (var address in ipRange)
            {
                searchTasks.Add(this.SearchAddressAsync(address, port, credentials, parameterNames, partialResult, ct));
            }

            await TaskEx.WhenAll(searchTasks);
        }

        /// <summary>
        /// Probes one address and reports at most one response for it; a null result from the
        /// parameter read means nothing is reported.
        /// </summary>
        private async Task SearchAddressAsync(
            IPAddress address,
            int port,
            NetworkCredential credentials,
            IList<string> parameterNames,
            IPartialResult<HttpDeviceResponse> partialResult,
            CancellationToken ct)
        {
            string interfaceId;
            try
            {
                interfaceId = await this.networkInterfaceLocator.GetInterfaceIdAsync(
                    ApiMode.Vapix,
                    address.ToString(),
                    port,
                    ct);
            }
            catch (DeviceUnreachableException)
            {
                // An address that cannot be reached is dropped silently, and no response is
                // reported for it. Exceptions of other types are not caught here and propagate out
                // of this task.
                return;
            }

            // Basic security mode and the interface id found above are fixed for this device, and
            // the reported response carries that interface id.
            var vapixDevice = new VapixDevice(
                address.ToString(), 
                port, 
                credentials, 
                VapixSecurityMode.Basic,
                interfaceId);

            var ipEndPoint = new IPEndPoint(address, port);

            var httpDeviceResponse = await this.TryGetParametersAsync(
                ipEndPoint,
                credentials,
                vapixDevice,
                parameterNames, 
                ct);

            if (httpDeviceResponse != null)
            {
                partialResult.Report(httpDeviceResponse);
            }
        }

        /// <summary>
        /// Maps the outcome of one parameter read to a response. A missing serial number gives
        /// null. A serial number without the boot protocol parameter gives Unauthorized with no
        /// parameters. A full read gives Ok with all parameters. A digest or credential failure
        /// gives a response whose serial number comes from the exception, or is empty. Any other
        /// VapixException gives null.
        /// </summary>
        private async Task<HttpDeviceResponse> TryGetParametersAsync(
            IPEndPoint ipEndPoint,
            NetworkCredential credentials,
            VapixDevice vapixDevice,
            IList<string> parameterNames,
            CancellationToken ct)
        {
            try
            {
                var parameters = await this.GetParametersAsync(vapixDevice, parameterNames, ct);

                // Serial number is assumed to be always available
                if (!parameters.TryGetValue(Parameters.Properties.System.SerialNumber, out var serialNumber))
                {
                    Log.Warn($"End point did not respond with a serial number: {ipEndPoint}");
                    return null;
                }

                // Upper-casing makes the DiscoveryId the same whatever casing the device uses,
                // e.g. "ac1f2b" and "AC1F2B" both become "AC1F2B".
                serialNumber = serialNumber.ToUpperInvariant();
                var discoveryId = new DiscoveryId(serialNumber);

                if (!parameters.ContainsKey(Parameters.Network.BootProto))
                {
                    // The serial number was readable but the boot protocol parameter was not, so
                    // the device is reported as Unauthorized without its parameters.
                    return new HttpDeviceResponse(discoveryId, ipEndPoint, credentials, HttpResponseCode.Unauthorized, vapixDevice.NetworkInterfaceId, serialNumber, null);
                }

                return new HttpDeviceResponse(discoveryId, ipEndPoint, credentials, HttpResponseCode.Ok, vapixDevice.NetworkInterfaceId, serialNumber, parameters);
            }
            catch (DigestNotSupportedException ex)
            {
                var serialNumber = ex.SerialNumber?.ToUpperInvariant() ?? string.Empty;
                return new HttpDeviceResponse(new DiscoveryId(serialNumber), ipEndPoint, credentials, HttpResponseCode.DigestNotSupported, vapixDevice.NetworkInterfaceId, serialNumber, null);
            }
            catch (InvalidCredentialsException ex)
            {
                var serialNumber = ex.SerialNumber?.ToUpperInvariant() ?? string.Empty;
                return new HttpDeviceResponse(new DiscoveryId(serialNumber), ipEndPoint, credentials, HttpResponseCode.Unauthorized, vapixDevice.NetworkInterfaceId, serialNumber, null);
            }
            catch (VapixException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the parameters through the throttler, which limits the concurrent HTTP calls that
        /// SearchAsync leaves unthrottled, and copies the name/value collection into a plain
        /// dictionary.
        /// </summary>
        private async Task<IDictionary<string, string>> GetParametersAsync(VapixDevice vapixDevice, IList<string> parameterNames, CancellationToken ct)
        {
            var nameValueCollection = await this.httpThrottler.ThrottleAsync(
                () => this.paramClient.GetParametersAsync(vapixDevice, UserGroup.Viewer, parameterNames, ct), TaskPriority.Low);

            /*
             * PCL does not have support for StringDictionaries
             */
            var stringDictionary = new Dictionary<string, string>();
            foreach (var key in nameValueCollection.AllKeys)
            {
                // The NameValueCollection indexer joins several values stored under one key with
                // commas, e.g. "a,b", so each key ends up with one string.
                var value = nameValueCollection[key];
                stringDictionary.Add    (key, value);
            }

            return stringDictionary;
        }

        #endregion

        #region Private 'Properties/Indexers/Events'

        /// <summary>
        /// These three dependencies come from the constructor, and every search shares them.
        /// </summary>
        private readonly IParamClient paramClient;
        private readonly IHttpThrottler httpThrottler;
        private readonly INetworkInterfaceLocator networkInterfaceLocator;

        #endregion
    }
}
