/*
 * Implements the device-level operations of IOnvifDeviceService by wrapping each request to a
 * device in a delegate and handing it to a shared call helper. Almost every public method first
 * resolves the device's service address through GetServiceUrlAsync, then passes the delegate, that
 * address and the cancellation token to CallAsync. It then either returns the response as is,
 * checks it for missing parts, reduces it to a few fields, or serializes it to indented JSON text
 * for the result object. The capabilities query alone goes through the separate device information
 * service instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.DeviceIOServices;
using Telvonex.Onvif.Api.DeviceServices;
using Telvonex.Onvif.Common.ServiceCommunication;
using Telvonex.Onvif.Devices;
using Newtonsoft.Json;

namespace Telvonex.Onvif.Devices.Private
{
    internal class OnvifDeviceService : IOnvifDeviceService
    {
        /// <summary>
        /// Call helper for the device service; all operations except digital inputs and the
        /// capabilities dump go through it.
        /// </summary>
        private readonly IOnvifService<Device> onvif;
        /// <summary>
        /// Call helper for the I/O port service, used only by GetDigitalInputsAsync, which still
        /// passes it the address resolved for ServiceType.Device.
        /// </summary>
        private readonly IOnvifService<DeviceIOPort> onvifIo;
        private readonly IOnvifUrlService onvifUrlService;
        /// <summary>
        /// Used only by GetCapabilitiesInformationAsync, which gets its data from here rather than
        /// from a direct call.
        /// </summary>
        private readonly IDeviceInformationService deviceInformationService;

        /// <summary>
        /// Stores the four dependencies as given, with no null checks, so a missing one only fails
        /// when a method first uses it.
        /// </summary>
        public OnvifDeviceService(IOnvifService<Device> onvif, IOnvifService<DeviceIOPort> onvifIo, IOnvifUrlService onvifUrlService, IDeviceInformationService deviceInformationService)
        {
            this.onvif = onvif;
            this.onvifIo = onvifIo;
            this.onvifUrlService = onvifUrlService;
            this.deviceInformationService = deviceInformationService;
        }

        /// <summary>
        /// The out values land in locals captured by the delegate, so they hold device data only
        /// once the delegate has actually run. The method reads them after the awaited call has
        /// completed.
        /// </summary>
        public async Task<DeviceInformation> GetDeviceInformationAsync(OnvifDevice device, CancellationToken ct)
        {
            string model = default;
            string firmwareVersion = default;
            string serialNumber = default;
            string hardwareId = default;

            // The return value of GetDeviceInformation is taken as the manufacturer, and the four
            // out values supply the other constructor arguments.
            var manufacturer = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetDeviceInformation {0}", device);
                return service.GetDeviceInformation(
                  out model,
                  out firmwareVersion,
                  out serialNumber,
                  out hardwareId
                );
            }, await GetServiceUrlAsync(device, ct), ct);

            return new DeviceInformation(manufacturer, model, firmwareVersion, serialNumber, hardwareId);
        }

        public async Task<IReadOnlyList<string>> GetScopesAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetScopes {0}", device);
                return service.GetScopes(new GetScopesRequest());
            }, await GetServiceUrlAsync(device, ct), ct);

            // A null response and a response without a scope array are both reported as the same
            // OnvifResponseException, but an empty array passes through and yields an empty list.
            if (response?.Scopes == null)
            {
                throw new OnvifResponseException("Invalid scopes response received.");
            }

            // Keeps only each scope's ScopeItem value and drops any other data the response
            // carries for that scope.
            return response.Scopes.Select(scope => scope.ScopeItem).ToList();
        }

        public async Task<IReadOnlyList<RelayOutputSettings>> GetRelayOutputSettingsAsync(OnvifDevice device, CancellationToken ct)
        {
            GetRelayOutputsResponse result = null;

            // The try covers the address lookup as well as the call, so a failure resolving the
            // service address is also logged and swallowed here.
            try
            {
                result = await onvif.CallAsync(device, service =>
                {
                    Telvonex.Core.Logging.Log.Debug("GetRelayOutputSettingsAsync {0}", device);
                    return service.GetRelayOutputs(new GetRelayOutputsRequest());
                }, await GetServiceUrlAsync(device, ct), ct);
            }

            // Some devices do not support GetRelayOutputs method properly, return an empty list in this
            // case. The side effect is that events created for relay outputs contain limited metadata.
            catch (Exception e) when (e.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn($"Failed to get relay outputs from device {e}");
            }

            // On failure result is still null here, so the converter receives null rather than a
            // response object.
            return ApiConverter.ToRelayOutputSettings(result);
        }

        public async Task SetRelayOutputSettingsAsync(OnvifDevice device, RelayOutputSettings settings, CancellationToken ct)
        {
            // The delegate returns nothing, so this call is awaited only for completion. The relay
            // is addressed by settings.Id.Token, and the settings are converted to the API shape
            // inside the delegate.
            await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("SetRelayOutputSettingsAsync {0}", device);
                service.SetRelayOutputSettings(settings.Id.Token, ApiConverter.ToApiRelayOutputSettings(settings));
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        public async Task SetRelayOutputStateAsync(OnvifDevice device, RelayOutputId outputId, RelayLogicalState state, CancellationToken ct)
        {
            await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("SetRelayOutputStateAsync {0}", device);
                // The logical state is converted to its API form inside the delegate, just before
                // the request is sent.
                service.SetRelayOutputState(outputId.Token, ApiConverter.ToApiLogicalState(state));
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        public async Task<IReadOnlyList<DigitalInput>> GetDigitalInputsAsync(OnvifDevice device, CancellationToken ct)
        {
            GetDigitalInputsResponse result = null;

            try
            {
                // Sent through the I/O port helper, unlike the relay methods above, which use the
                // device helper.
                result = await onvifIo.CallAsync(device, service =>
                {
                    // Builds the log message with Txt.I from an interpolated string instead of
                    // passing a format and argument as the other methods do.
                    Telvonex.Core.Logging.Log.Debug(Telvonex.Core.Text.Txt.I($"GetDigitalInputsAsync {device}"));
                    return service.GetDigitalInputs(new GetDigitalInputsRequest());
                }, await GetServiceUrlAsync(device, ct), ct);
            }

            // Some devices do not support GetDigitalInputs method properly, return an empty list in this
            // case. The side effect is that events created for digital inputs contain limited metadata.
            catch (Exception e) when (e.IsNotFatal())
            {
                Telvonex.Core.Logging.Log.Warn(Telvonex.Core.Text.Txt.I($"Failed to get digital inputs from device {e}"));
            }

            // A failed call, a null response and a missing input array all give an empty array, so
            // callers never receive null from this method.
            return result?.DigitalInputs ?? Array.Empty<DigitalInput>();
        }

        public async Task<NetworkGateway> GetNetworkDefaultGatewayAsync(OnvifDevice device, CancellationToken ct)
        {
            // Returns the gateway object from the device without any check or conversion.
            return await onvif.CallAsync(
                device,
                service =>
                {
                    Telvonex.Core.Logging.Log.Debug("GetNetworkDefaultGateway {0}", device);
                    return service.GetNetworkDefaultGateway();
                },
                await GetServiceUrlAsync(device, ct),
                ct
            );
        }

        public async Task<NetworkInterfaceInformation> GetNetworkInterfacesAsync(OnvifDevice device, CancellationToken ct)
        {
            // Built before the call and captured by the delegate, so the same request instance is
            // sent whenever the delegate runs.
            GetNetworkInterfacesRequest networkInterfacesRequest = new GetNetworkInterfacesRequest();

            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetNetworkInterfaces {0}", device);
                return service.GetNetworkInterfaces(networkInterfacesRequest);
            }, await GetServiceUrlAsync(device, ct), ct);

            // Passes the raw interface array into the result object without a null check on the
            // response.
            return new NetworkInterfaceInformation(response.NetworkInterfaces);
        }

        public async Task<NetworkProtocolsInformation> GetNetworkProtocolsAsync(OnvifDevice device, CancellationToken ct)
        {
            GetNetworkProtocolsRequest networkProtocolsRequest = new GetNetworkProtocolsRequest();

            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetNetworkProtocols {0}", device);
                return service.GetNetworkProtocols(networkProtocolsRequest);
            }, await GetServiceUrlAsync(device, ct), ct);

            // Turns the protocol array into indented JSON text, so callers receive a readable dump
            // rather than typed protocol objects. The users, support information, system log and
            // capabilities methods below follow the same pattern.
            return new NetworkProtocolsInformation(JsonConvert.SerializeObject(response.NetworkProtocols, Formatting.Indented));
        }

        public async Task<UsersInformation> GetUsersAsync(OnvifDevice device, CancellationToken ct)
        {
            GetUsersRequest usersRequest = new GetUsersRequest();
            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetUsers {0}", device);
                return service.GetUsers(usersRequest);
            }, await GetServiceUrlAsync(device, ct), ct);

            // Only the User array of the response is serialized, not the whole response object.
            return new UsersInformation(JsonConvert.SerializeObject(response.User, Formatting.Indented));
        }

        public async Task SetUsersAsync(OnvifDevice device, User[] users, CancellationToken ct)
        {
            // The whole users array is wrapped in one request, so all entries go to the device in
            // a single call.
            SetUserRequest userRequest = new SetUserRequest(users);
            await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("SetUsers {0}", device);
                 return service.SetUser(userRequest);
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        public async Task CreateUsersAsync(OnvifDevice device, User[] users, CancellationToken ct)
        {
            CreateUsersRequest userRequest = new CreateUsersRequest(users);
            await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("CreateUsers {0}", device);
                return service.CreateUsers(userRequest);
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        public async Task RemoveUsersAsync(OnvifDevice device, string[] usernames, CancellationToken ct)
        {
            // Users are removed by username only, and all names are sent together in one
            // DeleteUsers request.
            DeleteUsersRequest userRequest = new DeleteUsersRequest(usernames);
            await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("RemoveUsers {0}", device);
                return service.DeleteUsers(userRequest);
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        public async Task<SystemSupportInformation> GetSystemSupportInformationAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetSystemSupportInformation {0}", device);
                return service.GetSystemSupportInformation();
            }, await GetServiceUrlAsync(device, ct), ct);

            // Serializes the whole response object, not just one field of it.
            return new SystemSupportInformation(JsonConvert.SerializeObject(response, Formatting.Indented));
        }

        public async Task<SystemLogInformation> GetSystemLogAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetSystemLog {0}", device);
                // Always asks for the system log type, so no other log type can be fetched through
                // this method.
                return service.GetSystemLog(SystemLogType.System);
            }, await GetServiceUrlAsync(device, ct), ct);

            return new SystemLogInformation(JsonConvert.SerializeObject(response, Formatting.Indented));
        }

        public async Task<CapabilitiesInformation> GetCapabilitiesInformationAsync(OnvifDevice device, CancellationToken ct)
        {
            // Makes no CallAsync itself. If the lookup returns null, Json.NET serializes it as the
            // text "null" instead of throwing.
            var capabilities = await deviceInformationService.GetAllCapabilitiesOrNullAsync(device, ct);
            return new CapabilitiesInformation(JsonConvert.SerializeObject(capabilities, Formatting.Indented));
        }

        /// <summary>
        /// Get the onvif device service capabilities.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>An awaitable task containing a <see cref="DeviceServiceCapabilities"/> object.</returns>
        /// <exception cref="OnvifResponseException">Thrown if the response is missing security settings.</exception>
        public async Task<DeviceServiceCapabilities> GetServiceCapabilitiesAsync(OnvifDevice device, CancellationToken ct)
        {
            // Of the response, only the security part is checked and only its HttpDigest flag is
            // carried into the returned object; every other capability field is dropped.
            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetServiceCapabilities {0}", device);
                return service.GetServiceCapabilities();
            }, await GetServiceUrlAsync(device, ct), ct);

            if (response?.Security == null)
            {
                throw new OnvifResponseException("Invalid capabilities response received.");
            }

            return new DeviceServiceCapabilities(new SecurityCapabilities(response.Security.HttpDigest));
        }

        /// <summary>
        /// Get the onvif services.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>An awaitable task containing the services of the device.</returns>
        /// <exception cref="OnvifResponseException">Thrown if the response is missing the services.</exception>
        public async Task<Telvonex.Onvif.Api.Service[]> GetServicesAsync(OnvifDevice device, CancellationToken ct)
        {
            var response = await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("GetServiceCapabilities");
                // Per the ONVIF GetServices operation, the single flag is IncludeCapability.
                // Passing false therefore asks for the service list without per-service capability
                // details.
                return service.GetServices(new GetServicesRequest(false));
            }, await GetServiceUrlAsync(device, ct), ct);

            if (response?.Service == null)
            {
                throw new OnvifResponseException("Invalid services response received.");
            }

            // Returns the API's Service array directly, with no conversion into the library's own
            // types.
            return response.Service;
        }

        /// <summary>
        /// Set time server.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="useDhcp">Use the DHCP provided time server.</param>
        /// <param name="manualNetworkHosts">The time servers.</param>
        /// <param name="ct">Cancellation token.</param>
        public async Task SetNtpAsync(OnvifDevice device, bool useDhcp, NetworkHost[] manualNetworkHosts, CancellationToken ct)
        {
            // Unlike most methods, this call and the time-related calls below log nothing before
            // the request.
            await onvif.CallAsync(device, service =>
            {
                // The DHCP flag and the host array are passed to the device exactly as given, with
                // no validation or merging here.
                return service.SetNTP(new SetNTPRequest(useDhcp, manualNetworkHosts));
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Gets the time server.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>An awaitable task containing a <see cref="NTPInformation"/> object.</returns>
        public async Task<NTPInformation> GetNtpAsync(OnvifDevice device, CancellationToken ct)
        {
            // The NTP settings object is returned exactly as the device reports it.
            return await
            onvif.CallAsync(device, service =>
            {
                return service.GetNTP();
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Sets the device system date and time.
        /// </summary>
        /// <param name="dateTimeType">The system dateTime type.</param>
        /// <param name="daylightSavings">If daylightSavings should be used.</param>
        /// <param name="timeZone">The time zone.</param>
        /// <param name="utcDateTime">The UTC dateTime.</param>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        public async Task SetSystemDateAndTimeAsync(SetDateTimeType dateTimeType, bool daylightSavings, Telvonex.Onvif.Api.TimeZone timeZone, Telvonex.Onvif.Api.DateTime utcDateTime, OnvifDevice device, CancellationToken ct)
        {
            // The device comes after the time arguments here, unlike every other method where it
            // comes first. Callers must keep that order when calling.
            await onvif.CallAsync(device, service =>
            {
                // The delegate returns nothing, so this call is awaited only for completion.
                service.SetSystemDateAndTime(dateTimeType,daylightSavings,timeZone,utcDateTime);
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Try to get a response containing information about the date and time.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>An awaitable task containing a <see cref="SystemDateTime"/> object.</returns>
        public async Task<SystemDateTime> TryGetSystemDateAndTimeAsync(OnvifDevice device, CancellationToken ct)
        {
            // There is no exception handling here, so any failure from the address lookup or the
            // call reaches the caller.
            return await onvif.CallAsync(device, service =>
            {
                    return service.GetSystemDateAndTime();
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        public async Task SetNetworkDefaultGatewayAsync(OnvifDevice device, string[] ipv4DefaultGateway, string[] ipv6DefaultGateway, CancellationToken ct)
        {
           await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("SetNetworkDefaultGateway {0}", device);
                // Both gateway arrays go into one request, so IPv4 and IPv6 gateways are set
                // together in a single call.
                return service.SetNetworkDefaultGateway(new SetNetworkDefaultGatewayRequest(ipv4DefaultGateway, ipv6DefaultGateway));
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        public async Task<bool> SetNetworkInterfacesAsync(OnvifDevice device, string interfaceToken, NetworkInterfaceSetConfiguration networkInterfaceSetConfiguration, CancellationToken ct)
        {
            // Returns the device's boolean reply unchanged; in ONVIF this value tells whether a
            // reboot is needed for the new interface settings to take effect.
            return await onvif.CallAsync(device, service =>
            {
                Telvonex.Core.Logging.Log.Debug("SetNetworkInterfaces {0}", device);
                return service.SetNetworkInterfaces(interfaceToken, networkInterfaceSetConfiguration);
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Returns the device's reply text for the reboot request without interpreting it.
        /// </summary>
        public async Task<string> SystemRebootAsync(OnvifDevice device, CancellationToken ct)
        {
            return await onvif.CallAsync(device, service =>
            {
                return service.SystemReboot();
            }, await GetServiceUrlAsync(device, ct), ct);
        }

        /// <summary>
        /// Every call in this class resolves its address through this method with
        /// ServiceType.Device, including the I/O port call. Nothing is cached here, so each
        /// operation triggers its own lookup.
        /// </summary>
        private Task<Uri> GetServiceUrlAsync(OnvifDevice device, CancellationToken ct)
            => onvifUrlService.GetServiceUrlAsync(device, ServiceType.Device, ct);
    }
}
