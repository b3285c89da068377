/*
 * Lets the user type one or more comma-separated stream addresses and, on OK, verifies them
 * through the device discovery facade on the dialog's server. The input is validated as a whole by
 * the registered rule set. OnOkAsync then splits it, enforces the address limit, and branches.
 * Several addresses go to a batch device discovery, and a single address goes to a stream
 * discovery whose result is inspected with ErrorMessageHelper. Both branches run inside a progress
 * window, show a message box on failure, and report failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Properties;
using CA.Core.Properties;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using ResultsDto = WindowsClientApi.DeviceHandling.DeviceDiscovery.DiscoveredDeviceResultsDto;
using static Client.Configuration.Discovery.Private.AddDevices.ErrorMessageHelper;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    internal class EnterStreamManuallyDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Upper bound on entries after splitting on commas. For example, 501 entries shows the
        /// limit warning and returns false without contacting the server.
        /// </summary>
        private const int MaxNumberOfAddresses = 500;
        /// <summary>
        /// Schemes accepted by the scheme rule below. Any other scheme, such as ftp, fails
        /// validation.
        /// </summary>
        private static readonly string[] UriSchemes = { "http", "https", "rtsp" };
        private readonly IProgressService progressService;
        private readonly IDeviceDiscoveryFacade deviceDiscoveryFacade;
        private readonly IViewService viewService;
        /// <summary>
        /// Copied into every discovery request built by either search path.
        /// </summary>
        private readonly ServerId serverId;

        public EnterStreamManuallyDialogViewModel(IProgressService progressService,
            IDeviceDiscoveryFacade deviceDiscoveryFacade,
            IViewService viewService,
            ServerId serverId)
        {
            this.progressService = progressService;
            this.deviceDiscoveryFacade = deviceDiscoveryFacade;
            this.viewService = viewService;
            this.serverId = serverId;

            // Listed in order: not empty, at most 255 characters, parses as a URI, uses one of
            // UriSchemes, and has a valid port. They are wrapped in a MultipleUriValidationRule
            // with one shared message rather than registered one by one.
            var rules = new List<IValidationRule>
            {
                new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterValidAddress),
                new MaximumStringLengthValidationRule(255, Resources.ValidationRuleMessage_UrlIsTooLong),
                new UriValidationRule(Resources.ValidationRuleMessage_EnterValidAddress),
                new SupportedUriSchemeValidationRule(Resources.ValidationRuleMessage_RtspHttpSupported, false, UriSchemes),
                new UriHasValidPortValidationRule(Resources.ValidationRuleMessage_EnterPort)
            };

            RegisterValidators(() => AddressToSearch, new MultipleUriValidationRule(rules, Resources.ValidationRuleMessage_EnterValidAddress));
        }

        public string AddressToSearch
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Set only by the single-address path, inside the progress callback and before discovery
        /// runs. It therefore holds the parsed address even when verification then fails. The
        /// multiple-address path leaves it unchanged.
        /// </summary>
        public AddressInformation AddressInformation { get; private set; }
        
        /// <summary>
        /// Regex.Unescape turns escape sequences stored in the resource text, such as \n, into real
        /// characters for the tooltip.
        /// </summary>
        public string StreamTooltip => Regex.Unescape(Resources.ManualDiscovery_Stream_Tooltip);

        protected override async Task<bool> OnOkAsync()
        {
            var addresses = AddressToSearch.Split(',').Select(sValue => sValue.Trim()).ToList();

            if (addresses.Count > MaxNumberOfAddresses)
            {
                var message = Resources.ManualDiscovery_AddressSearch_AddressLimitExceeded.FormatUI(addresses.Count, MaxNumberOfAddresses);
                viewService.ShowMessageBoxWithTelemetry(this, message, Resources.ManualDiscovery_WindowTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning, UserInteractionTelemetryResources.NumberAddressesToAddExceeded);
                return false;
            }

            if (addresses.Count > 1)
            {
                return await StartMultipleStreamAddressSearchAsync(addresses);
            }

            // The original AddressToSearch text is passed rather than the trimmed entry, so any
            // surrounding spaces reach the parser.
            return await StartSingleStreamAddressSearchAsync(AddressToSearch);
        }

        private async Task<bool> StartMultipleStreamAddressSearchAsync(IList<string> addresses)
        {
            // Each entry is parsed and turned into a device discovery request, not a stream
            // request. ToList makes this happen now, before the progress window opens.
            var discoveryRequestDtos = addresses.Select(AddressInformationParser.GetStreamAddressInformation).Select(addressInformation =>
                new SingleDeviceDiscoveryRequestDto(serverId, addressInformation.Address, addressInformation.Port, addressInformation.Username,
                    addressInformation.Password)).ToList();

            // Both flags are written inside the progress callback and read after it completes. If
            // the callback never assigns them, the outcome counts as a failure.
            var isCanceled = false;
            var isSuccessful = false;

            await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.ManualDiscovery_WindowTitle;
                model.Message = Resources.AddMultipleManually_VerifyAddress;
                model.AddErrorMessage<Exception>(Resources.AddMultipleManually_Failed);

                try
                {
                    var result = await deviceDiscoveryFacade.DiscoverStreamsOnMultipleAddressAsync(discoveryRequestDtos, ct);
                    // Each request yields a bool, and any false fails the whole batch. An empty
                    // result list makes All return true.
                    isSuccessful = result.All(x => x);
                }
                catch (OperationCanceledException)
                {
                    // A cancellation exception counts as a cancel only if this token was actually
                    // signalled. Otherwise both flags stay false and the failure box is shown.
                    isCanceled = ct.IsCancellationRequested;
                }
            }, UserInteractionTelemetryResources.VerifyingAddress);

            // A user cancel returns false silently. Only a failure that was not cancelled shows
            // the message.
            if (!isCanceled && !isSuccessful)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.AddMultipleManually_Failed, Resources.ManualDiscovery_WindowTitle,
                    MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToVerifyAddress);
            }

            return !isCanceled && isSuccessful;
        }

        private async Task<bool> StartSingleStreamAddressSearchAsync(string address)
        {
            var streamResult = await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.ManualDiscovery_WindowTitle;
                model.Message = Resources.AddManually_VerifyAddress;
                model.AddErrorMessage<Exception>(Resources.AddManually_Failed);

                // Assigned before the await, so the public property reflects the address being
                // verified.
                AddressInformation =  AddressInformationParser.GetStreamAddressInformation(address);
                return await deviceDiscoveryFacade.DiscoverStreamOnAddressAsync(
                    new SingleStreamDiscoveryRequestDto(serverId, AddressInformation.Address, AddressInformation.Port, AddressInformation.Username, AddressInformation.Password), ct);
            }, UserInteractionTelemetryResources.VerifyingAddress);

            // A null result (cancelled, or the failure already shown by the progress) returns false.
            if (streamResult == null)
            {
                return false;
            }

            // An empty device list, or one that yields an error message, shows the box and returns
            // false. The Any() check also keeps TryGetErrorMessage from calling First() on an empty list.
            string errorMessage = Resources.AddManually_Failed;
            // The initial AddManually_Failed text is what the box shows for an empty list, because
            // short-circuiting skips the out assignment. When TryGetErrorMessage runs, it
            // overwrites the value; the value is null only when it returns false and no box is
            // shown.
            if (!streamResult.DiscoveredDevices.Any() || TryGetErrorMessage(streamResult, out errorMessage))
            {
                viewService.ShowMessageBoxWithTelemetry(this, errorMessage, Resources.ManualDiscovery_WindowTitle, MessageBoxButton.OK,
                    MessageBoxImage.Information, UserInteractionTelemetryResources.FailedToVerifyAddress);
                return false;
            }

            // Reached only with at least one discovered device and no message from
            // ErrorMessageHelper.
            return true;
        }
    }
}
