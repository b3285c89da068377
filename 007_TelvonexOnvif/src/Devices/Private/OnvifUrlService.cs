using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Telvonex.Onvif.Devices.Private
{
    /// <summary>
    ///     The is the default implementation of the <see cref="IOnvifUrlService" />.
    /// </summary>
    [SingleInstance]
    internal class OnvifUrlService : IOnvifUrlService
    {
        private readonly IDeviceInformationService deviceInformationService;

        /// <summary>
        ///     This dictionary is being used to cache all <see cref="ServiceInformation" />s
        ///     for all <see cref="OnvifDevice" />s.
        /// </summary>
        private readonly ConcurrentDictionary<OnvifDevice, ServiceInformation> serviceUrls
            = new ConcurrentDictionary<OnvifDevice, ServiceInformation>();

        /// <summary>
        ///     Creates a new <see cref="OnvifUrlService" />.
        /// </summary>
        /// <param name="deviceInformationService">The <see cref="IDeviceInformationService" />.</param>
        public OnvifUrlService(IDeviceInformationService deviceInformationService)
        {
            this.deviceInformationService = deviceInformationService;
        }

        /// <summary>
        ///     Gets the URL for a service type.
        /// </summary>
        /// <param name="device">The <see cref="OnvifDevice" />.</param>
        /// <param name="service">The service type.</param>
        /// <param name="ct">The <see cref="CancellationToken" />.</param>
        /// <returns>Returns the URL for the specified service type or null if the service is not supported.</returns>
        /// <exception cref="OperationCanceledException">
        ///     Thrown if the <see cref="CancellationToken" /> has been cancelled.
        /// </exception>
        public async Task<Uri> GetServiceUrlAsync(OnvifDevice device, ServiceType service, CancellationToken ct)
        {
            // A null result means the lookup failed and nothing was cached, so every service type
            // yields null until a later call succeeds.
            var serviceInformation = await GetServiceInformationAsync(device, ct);
            if (serviceInformation == null)
            {
                return null;
            }

            // Each case resolves a relative address against the device base URL, so the same
            // cached entry serves any base host. A null relative address means the device does not
            // offer that service.
            switch (service)
            {
                case ServiceType.Analytics:
                    return GetUriOrNull(device.BaseUrl, serviceInformation.RelativeAnalyticsUrl);
                case ServiceType.Device:
                    return GetUriOrNull(device.BaseUrl, serviceInformation.RelativeDeviceUrl);
                case ServiceType.Events:
                    return GetUriOrNull(device.BaseUrl, serviceInformation.RelativeEventsUrl);
                case ServiceType.Imaging:
                    return GetUriOrNull(device.BaseUrl, serviceInformation.RelativeImagingUrl);
                case ServiceType.Media:
                    return GetUriOrNull(device.BaseUrl, serviceInformation.RelativeMediaUrl);
                case ServiceType.Ptz:
                    return GetUriOrNull(device.BaseUrl, serviceInformation.RelativePtzUrl);
                default:
                    // New ServiceType members must get a case here, otherwise this call throws
                    // instead of returning null.
                    throw Asserter.FailException("No such enum type in switch {0}", service);
            }
        }

        /// <summary>
        ///     Clears the internal URL cache.
        /// </summary>
        public void ClearUrlCache()
        {
            serviceUrls.Clear();
        }

        private static Uri GetUriOrNull(Uri baseUri, Uri relativeUrl)
        {
            return relativeUrl != null ? new Uri(baseUri, relativeUrl) : null;
        }

        private async Task<ServiceInformation> GetServiceInformationAsync(OnvifDevice device, CancellationToken ct)
        {
            // A cached entry is returned without another device query until ClearUrlCache is
            // called.
            if (serviceUrls.TryGetValue(device, out var servicesInformation))
            {
                return servicesInformation;
            }

            try
            {
                var serviceInformation =
                    await deviceInformationService.GetDeviceServiceInformationAsync(device, ct);
                // Two concurrent first calls may both query the device. The entry that was stored
                // first wins, so every caller sees the same ServiceInformation.
                if (!serviceUrls.TryAdd(device, serviceInformation))
                {
                    serviceInformation = serviceUrls[device];
                }

                return serviceInformation;
            }
            catch (OnvifResponseException ex)
            {
                // Only OnvifResponseException is swallowed here. Cancellation and other exceptions
                // reach the caller, and a failure is not cached, so the next call retries.
                Log.Warn($"Failed to get service information: {ex}");
            }

            // Only reached after a failure; TryGetValue has left this at its default, so null is
            // returned.
            return servicesInformation;
        }
    }
}
