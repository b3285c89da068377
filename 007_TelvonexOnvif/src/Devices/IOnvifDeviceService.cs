/*
 * Public contract for device-level operations: identity, scopes, relays and digital inputs,
 * network settings, users, NTP, clock, capabilities, services, logs and reboot. Every method is
 * asynchronous and takes the target OnvifDevice and a trailing CancellationToken. Reads return Api
 * model types or lists, and writes return a plain Task except SetNetworkInterfacesAsync and
 * SystemRebootAsync.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Onvif.Api;
using TimeZone = Telvonex.Onvif.Api.TimeZone;

namespace Telvonex.Onvif.Devices {
    public interface IOnvifDeviceService {
        Task<DeviceInformation> GetDeviceInformationAsync(OnvifDevice device, CancellationToken ct);
        Task<IReadOnlyList<string>> GetScopesAsync(OnvifDevice device, CancellationToken ct);
        Task<IReadOnlyList<RelayOutputSettings>> GetRelayOutputSettingsAsync(OnvifDevice device, CancellationToken ct);
        Task SetRelayOutputSettingsAsync(OnvifDevice device, RelayOutputSettings settings, CancellationToken ct);
        /// <summary>
        /// The relay is picked by RelayOutputId and set to a RelayLogicalState; Active is that
        /// enum's zero value, so an unset state means Active.
        /// </summary>
        Task SetRelayOutputStateAsync(OnvifDevice device, RelayOutputId outputId, RelayLogicalState state, CancellationToken ct);
        Task<IReadOnlyList<DigitalInput>> GetDigitalInputsAsync(OnvifDevice device, CancellationToken ct);
        Task<NetworkGateway> GetNetworkDefaultGatewayAsync(OnvifDevice device, CancellationToken ct);
        Task<NetworkInterfaceInformation> GetNetworkInterfacesAsync(OnvifDevice device, CancellationToken ct);
        Task<NetworkProtocolsInformation> GetNetworkProtocolsAsync(OnvifDevice device, CancellationToken ct);
        Task<UsersInformation> GetUsersAsync(OnvifDevice device, CancellationToken ct);
        /// <summary>
        /// Set and Create take whole User arrays, while RemoveUsersAsync takes only usernames.
        /// </summary>
        Task SetUsersAsync(OnvifDevice device, User[] user, CancellationToken ct);
        Task CreateUsersAsync(OnvifDevice device, User[] user, CancellationToken ct);
        Task RemoveUsersAsync(OnvifDevice device, string[] usernames, CancellationToken ct);
        Task<SystemSupportInformation> GetSystemSupportInformationAsync(OnvifDevice device, CancellationToken ct);
        Task<SystemLogInformation> GetSystemLogAsync(OnvifDevice device, CancellationToken ct);
        Task<CapabilitiesInformation> GetCapabilitiesInformationAsync(OnvifDevice device, CancellationToken ct);
        Task<DeviceServiceCapabilities> GetServiceCapabilitiesAsync(OnvifDevice device, CancellationToken ct);
        Task<Service[]> GetServicesAsync(OnvifDevice device, CancellationToken ct);
        Task SetNtpAsync(OnvifDevice device, bool useDhcp, NetworkHost[] manualNetworkHosts, CancellationToken ct);
        Task<NTPInformation> GetNtpAsync(OnvifDevice device, CancellationToken ct);
        /// <summary>
        /// Unlike the other methods, the device comes fifth, after the date-time type, daylight
        /// flag, TimeZone and UTC time, so positional callers must keep this order; TimeZone here
        /// is the Api type through the using alias.
        /// </summary>
        Task SetSystemDateAndTimeAsync(SetDateTimeType dateTimeType, bool daylightSavings, TimeZone timeZone, DateTime utcDateTime, OnvifDevice device, CancellationToken ct);
        Task<SystemDateTime> TryGetSystemDateAndTimeAsync(OnvifDevice device, CancellationToken ct);
        Task SetNetworkDefaultGatewayAsync(OnvifDevice device, string[] ipv4DefaultGateway, string[] ipv6DefaultGateway, CancellationToken ct);
        /// <summary>
        /// The only setter with a result, a bool; the interface to change is chosen by a string
        /// token.
        /// </summary>
        Task<bool> SetNetworkInterfacesAsync(OnvifDevice device, string interfaceToken, NetworkInterfaceSetConfiguration networkInterfaceSetConfiguration, CancellationToken ct);
        Task<string> SystemRebootAsync(OnvifDevice device, CancellationToken ct);
    }
}
