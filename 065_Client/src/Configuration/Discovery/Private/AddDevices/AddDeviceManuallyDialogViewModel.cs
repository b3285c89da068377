/*
 * Drives a dialog that adds devices by hand, either by scanning IP and port ranges or by checking
 * one or more typed addresses, on the server held in serverId. The constructor selects range
 * search with port 443 by default and registers validators that depend on IsIpRangeSearch, so only
 * the fields of the current mode are checked. OnOkAsync sends range mode through an endpoint count
 * with a hard and a soft limit, and address mode through a comma split that picks a single or
 * batch check. Each search runs inside a progress window and returns true only when devices were
 * found and the user did not cancel; otherwise a message box explains the failure and the method
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Net.Range;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;

using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Devices.AddEditDevices.Wizard.SelectIPRange;
using Client.Properties;

using CA.Core.Net;
using CA.Core.Properties;
using CA.Core.Text;

using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// ViewModel for the <see cref="AddDeviceManuallyDialog"/> dialog.
    /// </summary>
    /// <seealso cref="DialogViewModelBase"/>
    /// <seealso cref="IAddDeviceManuallyDialogViewModel"/>
    internal class AddDeviceManuallyDialogViewModel : DialogViewModelBase, IAddDeviceManuallyDialogViewModel
    {
        /// <summary>
        /// The default https port.
        /// </summary>
        private const int DefaultHttpsPort = 443;

        /// <summary>
        /// The maximum number of ip address and ports that can be searched before a warning is shown to the user.
        /// </summary>
        private const int MaxNumberOfEndpointsSoftLimit = 768;

        /// <summary>
        /// The maximum number of ip address and ports that can be searched.
        /// </summary>
        private const int MaxNumberOfEndpointsHardLimit = 65536;

        /// <summary>
        /// Limit of number of devices that can be added at the same time by typing UI addresses.
        /// </summary>
        private const int MaxNumberOfAddresses = 500;

        /// <summary>
        /// Service for showing a progress window.
        /// </summary>
        private readonly IProgressService progressService;

        /// <summary>
        /// API facade for device discovery.
        /// </summary>
        private readonly IDeviceDiscoveryFacade discoveryFacade;

        /// <summary>
        /// Service for obtaining window instances.
        /// </summary>
        private readonly IViewService viewService;

        /// <summary>
        /// Id of the server that shall receive a request for devices on a range.
        /// </summary>
        private readonly ServerId serverId; 

        public AddDeviceManuallyDialogViewModel(IProgressService progressService, IDeviceDiscoveryFacade discoveryFacade, IViewService viewService, ServerId serverId)
        {
            // by default IP range search is enabled.
            IsIpRangeSearch = true;

            this.progressService = progressService;
            this.discoveryFacade = discoveryFacade;
            this.viewService = viewService;
            this.serverId = serverId;

            // The port field starts as the HTTPS default, formatted with the current culture, so
            // the range search proposes "443" until the user changes it.
            PortRangeToSearch = DefaultHttpsPort.ToString(CultureInfo.CurrentCulture);

            // These rules are handed together to MultipleUriValidationRule below: an entry must be
            // non-empty, at most 255 characters, a URI with only scheme and authority, and use the
            // http, https or o3c scheme.
            var multipleUriValidationRules = new List<IValidationRule>
                                                 {
                                                     new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterValidAddress),
                                                     new MaximumStringLengthValidationRule(255, Resources.ValidationRuleMessage_UrlIsTooLong),
                                                     new UriValidationRule(Resources.ValidationRuleMessage_EnterValidAddress, acceptOnlySchemeAndAuthority: true),
                                                     new SupportedUriSchemeValidationRule(
                                                         Resources.ValidationRuleMessage_OnlyAllowHttpAndHttps,
                                                         acceptOnlySchemeAndAuthority: true,
                                                         new[] { "http", "https", "o3c" })
                                                 };

            // The second argument ties each rule to the mode: the IP and port rules apply only
            // while IsIpRangeSearch is true, and the address rule applies only while it is false.
            RegisterValidators(() => IpRangeToSearch, () => IsIpRangeSearch, new IPRangeValidationRule());
            RegisterValidators(() => PortRangeToSearch, () => IsIpRangeSearch, new PortRangeValidator());
            RegisterValidators(() => AddressToSearch, () => !IsIpRangeSearch, new MultipleUriValidationRule(multipleUriValidationRules, Resources.ValidationRuleMessage_EnterValidAddress));
        }

        /// <summary>
        /// Gets or sets the address to search.
        /// </summary>
        public string AddressToSearch
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the address information.
        /// </summary>
        public AddressInformation SingleAddressInformation { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether ip range search is enabled.
        /// </summary>
        public bool IsIpRangeSearch
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Regex.Unescape turns escape sequences stored in the resource text, such as \n, into real
        /// characters before the tooltip is shown.
        /// </summary>
        public string IpRangeTooltip => Regex.Unescape(Resources.ManualDiscovery_IpRange_Tooltip);

        public string PortRangeTooltip => Regex.Unescape(Resources.ManualDiscovery_PortRange_Tooltip);

        public string SingleDeviceTooltip => Regex.Unescape(Resources.ManualDiscovery_AddressSearch_Tooltip);

        /// <summary>
        /// Gets or sets the IP address range to search.
        /// </summary>
        public string IpRangeToSearch
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets or sets the port range to search.
        /// </summary>
        public string PortRangeToSearch
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Searches for devices by an address.
        /// </summary>
        public async Task<bool> SearchAddressAsync()
        {
            // Entries are split on commas and trimmed, and empty entries are kept, so "a, ,b"
            // yields three items ("a", "" and "b") and counts as three addresses.
            var addresses = AddressToSearch.Split(',').Select(sValue => sValue.Trim()).ToList();

            // The limit counts raw entries before any parsing, so 501 entries show a warning and
            // return false without contacting the server.
            if (addresses.Count > MaxNumberOfAddresses)
            {
                string errorMessage = Resources.ManualDiscovery_AddressSearch_AddressLimitExceeded.FormatUI(addresses.Count, MaxNumberOfAddresses);
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    errorMessage,
                    Resources.ManualDiscovery_WindowTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.NumberAddressesToAddExceeded);

                return false;
            }

            return addresses.Count > 1 ? await StartMultipleAddressSearchAsync(addresses).ConfigureAwait(false) : await StartSingleAddressSearchAsync(AddressToSearch).ConfigureAwait(false);
        }

        protected override Task<bool> OnOkAsync()
        {
            // The mode flag alone decides which search runs, and the search result is returned as
            // the result of the OK action.
            return IsIpRangeSearch == false ? SearchAddressAsync() : SearchIpAndPortRangeAsync();
        }

        private async Task<bool> StartSingleAddressSearchAsync(string address)
        {
            // ConfigureAwait(true) resumes on the captured context, where the message box below is
            // shown after the progress window closes.
            DiscoveredDeviceResultsDto result = await progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                    {
                        model.Title = Resources.ManualDiscovery_WindowTitle;
                        model.Message = Resources.AddManually_VerifyAddress;
                        model.AddErrorMessage<Exception>(Resources.AddManually_Failed);

                        // Parsing the address beforehand to return necessary information for root element creation.
                        SingleAddressInformation = AddressInformationParser.GetAddressInformation(address);

                        return await discoveryFacade.DiscoverDevicesOnAddressAsync(
                                   new SingleDeviceDiscoveryRequestDto(serverId, SingleAddressInformation.Address, SingleAddressInformation.Port, SingleAddressInformation.Username, SingleAddressInformation.Password, SingleAddressInformation.IsO3CDevice),
                                   ct);
                    },
                UserInteractionTelemetryResources.VerifyingAddress).ConfigureAwait(true);

            // A null result (cancelled, or the failure already shown by the progress) returns false.
            if (result == null)
            {
                return false;
            }

            // A result without devices, or one that yields an error message, shows the box and
            // returns false.
            string errorMessage = Resources.AddManually_Failed;
            // errorMessage starts as the generic failure text. When no devices are returned, the
            // check stops early and that text is shown. When devices exist, TryGetErrorMessage
            // assigns the message, and a true result shows that message instead.
            if (!result.DiscoveredDevices.Any() || ErrorMessageHelper.TryGetErrorMessage(result, out errorMessage))
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    errorMessage,
                    Resources.ManualDiscovery_WindowTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.FailedToVerifyAddress);

                return false;
            }

            // Reached only when at least one device came back and no error message was reported.
            return true;
        }

        private async Task<bool> SearchIpAndPortRangeAsync()
        {
            // The count is addresses times ports. For example, 256 addresses with 3 ports gives
            // 768, which is not above the soft limit, so the search starts without a prompt.
            long numberOfEndpoints = CalculateNumberOfEndpoints();
            // Over 65536 endpoints the search is refused outright. A parse failure in
            // CalculateNumberOfEndpoints returns long.MaxValue and therefore also ends here.
            if (numberOfEndpoints > MaxNumberOfEndpointsHardLimit)
            {
                string errorMessage = Resources.ManualDiscovery_IpRange_AddressLimitExceeded.FormatUI(numberOfEndpoints, MaxNumberOfEndpointsHardLimit);
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    errorMessage,
                    Resources.ManualDiscovery_WindowTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.IpSearchRangeExceeded);

                return false;
            }

            // Counts from 769 to 65536 ask the user; answering No returns false, and Yes continues
            // to the search.
            if (numberOfEndpoints > MaxNumberOfEndpointsSoftLimit)
            {
                string infoMessage = Resources.ManualDiscovery_IpRange_ManyAddressesWarning.FormatUI(numberOfEndpoints);
                MessageBoxResult result = viewService.ShowMessageBoxWithTelemetry(
                    this,
                    infoMessage,
                    Resources.ManualDiscovery_WindowTitle,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.IpSearchMayTakeLong);

                if (result == MessageBoxResult.No) return false;
            }

            // The view model passes itself as the owner of the progress window.
            return await StartIpRangeSearchAsync(this).ConfigureAwait(true);
        }

        private async Task<bool> StartIpRangeSearchAsync(IViewModelBase viewModelBase)
        {
            // Both flags are captured by the progress lambda and read after the progress window
            // has finished.
            bool hasFoundSomething = false;
            bool isCanceled = false;
            await progressService.ShowProgressWithTelemetryAsync(
                viewModelBase,
                async (model, ct) =>
                    {
                        model.Title = Resources.ManualDiscovery_WindowTitle;
                        model.Message = Resources.ManualDiscovery_SearchInProgress;
                        // Registers a failure text for any Exception the search throws, formatted
                        // with the entered IP and port ranges.
                        model.AddErrorMessage<Exception>(Format.Text(Resources.ManualDiscovery_IpRange_SearchFailed, IpRangeToSearch, PortRangeToSearch));

                        try
                        {
                            // The raw range strings are sent to the facade rather than the lists
                            // parsed in CalculateNumberOfEndpoints, with serverId wrapped in a
                            // ServerIdDto.
                            hasFoundSomething = await discoveryFacade.DiscoverDevicesByIpRangeAsync(new WindowsClientApi.Common.ServerManagement.ServerIdDto(serverId), IpRangeToSearch, PortRangeToSearch, ct).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException)
                        {
                            // Cancellation telemetry is sent for every caught
                            // OperationCanceledException, even when the token was not cancelled.
                            UserInteractionTelemetry.SendProgressServiceCancellationTelemetry(UserInteractionTelemetryResources.Searching);
                            // isCanceled is set only when the token really requested cancellation;
                            // any other OperationCanceledException leaves it false, so the "found
                            // nothing" box appears.
                            isCanceled = ct.IsCancellationRequested;
                        }
                    },
                UserInteractionTelemetryResources.Searching).ConfigureAwait(true);

            // The box is shown only when the search finished without cancellation and reported
            // nothing found.
            if (isCanceled == false && hasFoundSomething == false)
            {
                viewService.ShowMessageBoxWithTelemetry(
                this,
                Resources.ManualDiscovery_IpRange_FoundNothing,
                Resources.ManualDiscovery_WindowTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                UserInteractionTelemetryResources.NoDevicesFound);
            }

            // True only when the search was not cancelled and the facade reported a find.
            return isCanceled == false && hasFoundSomething;
        }

        /// <summary>
        /// Returns a long so that the product of addresses and ports can exceed int range without
        /// overflow. An input the validators should have rejected returns long.MaxValue, which the
        /// hard limit always blocks.
        /// </summary>
        private long CalculateNumberOfEndpoints()
        {
            // Reaching this branch means the IP validator accepted text that IPRanges cannot
            // parse; the entered text is logged.
            if (IPRanges.TryParse(IpRangeToSearch, out IReadOnlyList<IIPRange> ipRanges) == false)
            {
                Log.Error($"IP range search prevented due to invalid format of entered ip range, which hasn't been caught by validator. The entered range was: {IpRangeToSearch}");
                return long.MaxValue;
            }

            // The same guard applies to the port text, which may hold several ranges.
            if (PortRange.TryParseMultiple(PortRangeToSearch, out IReadOnlyList<PortRange> portRanges) == false)
            {
                Log.Error($"IP range search prevented due to invalid format of entered port range, which hasn't been caught by validator. The entered range was: {PortRangeToSearch}");
                return long.MaxValue;
            }

            // Multiplies the total address count across all IP ranges by the total port count
            // across all port ranges.
            return IPRanges.GetNumberOfAddresses(ipRanges) * PortRange.GetNumberOfPorts(portRanges);
        }
        
        private async Task<bool> StartMultipleAddressSearchAsync(IList<string> addresses)
        {
            // Each entry is parsed independently. A malformed entry does not throw but becomes
            // port -1 with no credentials, and an o3c entry is given port 80 and marked as a cloud
            // device.
            List<SingleDeviceDiscoveryRequestDto> discoveryRequestDtos = addresses.Select(AddressInformationParser.GetAddressInformation)
                .Select(addressInformation => new SingleDeviceDiscoveryRequestDto(serverId, addressInformation.Address, addressInformation.Port, addressInformation.Username, addressInformation.Password, addressInformation.IsO3CDevice))
                .ToList();

            bool isCanceled = false;
            bool isSuccessful = false;
            await progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                    {
                        model.Title = Resources.ManualDiscovery_WindowTitle;
                        model.Message = Resources.AddMultipleManually_VerifyAddress;
                        model.AddErrorMessage<Exception>(Resources.AddMultipleManually_Failed);

                        try
                        {
                            // One request list is sent for all addresses, and the facade returns
                            // one bool per request.
                            IReadOnlyList<bool> responses = await discoveryFacade.DiscoverDevicesOnMultipleAddressAsync(discoveryRequestDtos, ct).ConfigureAwait(false);
                            // Success requires every response to be true, so a single false among
                            // ten addresses fails the whole batch.
                            isSuccessful = responses.All(x => x);
                        }
                        catch (OperationCanceledException)
                        {
                            // As in the range search, cancellation counts only when the token
                            // requested it.
                            isCanceled = ct.IsCancellationRequested;
                        }
                    },
                UserInteractionTelemetryResources.VerifyingAddress).ConfigureAwait(true);

            // One generic failure box covers the batch and does not say which addresses failed.
            if (isCanceled == false && isSuccessful == false)
            {
                viewService.ShowMessageBoxWithTelemetry(
                    this,
                    Resources.AddMultipleManually_Failed,
                    Resources.ManualDiscovery_WindowTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information,
                    UserInteractionTelemetryResources.FailedToVerifyAddress);
            }

            // True only when the batch was not cancelled and every address was verified.
            return isCanceled == false && isSuccessful;
        }
    }
}
