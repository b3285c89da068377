/*
 * Starts the SIP add-accounts wizard and, when it finishes, hands the collected accounts to
 * ISipFacade. Execute creates a fresh SipAddAccountWizardState, builds the dialog view model
 * around it through the injected factory, and shows SipAddAccountWizard modally. The wizard pages
 * fill the state while the dialog is open, and Execute reads NewAccountData only after the dialog
 * closes. Telemetry events mark the start and then either the cancellation or the completion, with
 * the completion event carrying device counts and model/firmware groups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using CA.Core.Telemetring;
using Client.Application.Settings;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.SessionInitiationProtocol.SipAddAccount;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount
{
    internal class SipAddAccountWizardCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        /// <summary>
        /// Factory that builds a wizard view model bound to a given state instance; it is called
        /// once per Execute.
        /// </summary>
        private readonly Func<SipAddAccountWizardState, SipAddAccountWizardViewModel> wizardDialogViewModelProvider;
        private readonly Telvonex.UI.Mvvm.IViewModelBase owner;
        private readonly ISipFacade sipSettingsFacade;

        public SipAddAccountWizardCommand(
            Func<SipAddAccountWizardState, SipAddAccountWizardViewModel> wizardDialogViewModelProvider,
            Telvonex.UI.Mvvm.IViewModelBase owner,
            ISipFacade sipSettingsFacade,
            Telvonex.UI.Mvvm.IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
            this.owner = owner;
            this.sipSettingsFacade = sipSettingsFacade;
        }

        public override void Execute(object parameter)
        {
            // The start event is sent before the dialog opens, and exactly one of the cancel or
            // finished events follows, so every run produces two events.
            SendWizardStartTelemetry();

            // A new state is created per run, so data from an earlier run never carries over; the
            // same instance goes into the view model and is read back below.
            var wizardState = new SipAddAccountWizardState();
            var dialog = this.wizardDialogViewModelProvider(wizardState);

            bool? dialogResult = this.ViewService.ShowDialog<SipAddAccountWizard>(this.owner, dialog);
            // ShowDialog returns bool?, and both null and false count as not finished.
            bool wizardFinished = dialogResult == true;

            if (wizardFinished)
            {
                SendWizardFinishedTelemetry(wizardState.NewAccountData);
            }
            else
            {
                SendWizardCancelTelemetry();
            }

            // Because of the && order, NewAccountData is not read at all after a cancel; an empty
            // dictionary also skips the facade call.
            if (wizardFinished && wizardState.NewAccountData.Any())
            {
                // Devices with an empty list are dropped, and each remaining device becomes one
                // DTO with its DeviceId and converted parameters; for example, {A:[p1,p2], B:[]}
                // yields a single DTO for A with two entries.
                var accountDataDto = wizardState.NewAccountData
                    .Where(x => x.Value.Any())
                    .Select(x => new DeviceSipAddAccountsDto(x.Key.DeviceId, 
                        x.Value.Select(y => SipAddAccountDtoConverters.ToSipAddAccountParametersDto(y)).ToList()))
                    .ToList();
                // The returned task is not awaited; it is passed to FailOnFaulted, and Execute
                // does not wait for the accounts to be added.
                this.sipSettingsFacade.StartAddAccountsAsync(accountDataDto).FailOnFaulted();
            }
        }
        private static void SendWizardStartTelemetry()
        {
            Telemetry.Event(TelemetryCategory.UpgradeFirmware, "SipAddAccountsWizardStarted");
        }

        private static void SendWizardCancelTelemetry()
        {
            Telemetry.Event(TelemetryCategory.UpgradeFirmware, "SipAddAccountsWizardCanceled");
        }

        /// <summary>
        /// DeviceCount counts every dictionary key, including devices that have no accounts.
        /// </summary>
        private static void SendWizardFinishedTelemetry(IDictionary<DeviceViewModel, IList<SipAddAccountParameters>> newAccountData)
        {
            string numberOfSelectedDevices = newAccountData.Count.ToString(CultureInfo.InvariantCulture);

            // Device group count. E.g. 50 camera models M1065-LW with 1 AAP
            var deviceGroupCounts = newAccountData.Keys.GroupBy(x => (x.Model, x.FirmwareVersion))
                .ToDictionary(x => x.Key, x => x.Count())
                .Select(x => new Dictionary<string, string>
                {
                    { "model", x.Key.Model },
                    { "firmware", x.Key.FirmwareVersion },
                    { "count", x.Value.ToString(CultureInfo.InvariantCulture) },
                })
                .ToList();
            // The groups are serialized as a JSON array of string maps, for example
            // [{"model":"A","firmware":"1.0","count":"50"}].
            string serializedDeviceGroupCounts = JsonSerializer.Serialize(deviceGroupCounts);

            // Devices with zero accounts fall into neither count; for example, lists of sizes 0, 1
            // and 3 give DeviceCount 3, SingleAccountCount 1 and MultipleAccountCount 1.
            int numberOfDevicesWithSingleAccount = newAccountData
                .Count(x => x.Value.Count == 1);

            int numberOfDevicesWithMultiAccounts = newAccountData
                .Count(x => x.Value.Count > 1);

            var telemetryProperties = new Dictionary<string, string>
            {
                { "DeviceCount", numberOfSelectedDevices },
                { "DeviceGroupCounts", serializedDeviceGroupCounts },
                { "SingleAccountCount", numberOfDevicesWithSingleAccount.ToString(CultureInfo.InvariantCulture) },
                { "MultipleAccountCount", numberOfDevicesWithMultiAccounts.ToString(CultureInfo.InvariantCulture) },
            };
            Telemetry.EventDynamicKey(TelemetryCategory.UpgradeFirmware, "SipAddAccountsWizardFinished", telemetryProperties);
        }
    }
}
