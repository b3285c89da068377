/*
 * Runs the SIP remove-account flow for the devices currently selected in the device cache. It
 * records a start event and wraps that selection in a wizard state. The factory turns the state
 * into a view model, and the wizard opens as a modal dialog over the owner. After the dialog
 * closes, it either starts removal for the selected device IDs or records a cancel event. The
 * removal task is not awaited, so Execute returns once the request is issued. On finish, telemetry
 * summarises the selection as a device count plus JSON-serialized counts per model and firmware
 * group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.UI.Mvvm;
using CA.Core.Telemetring;
using Client.Application.Settings;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipRemoveAccount;

/// <summary>
/// The ViewService used in Execute is not declared here and comes from the base class, which also
/// receives the user settings and selection parameters.
/// </summary>
internal class SipRemoveAccountWizardCommand : DeviceSelectionWithoutErrorsCommandBase
{
    /// <summary>
    /// Builds the wizard view model from the captured selection state; it is called once per
    /// Execute.
    /// </summary>
    private readonly Func<SipRemoveAccountWizardState, SipRemoveAccountWizardViewModel> wizardDialogViewModelProvider;
    private readonly IViewModelBase owner;
    private readonly ISipFacade sipSettingsFacade;
    private readonly IDeviceCache deviceCache;

    public SipRemoveAccountWizardCommand(
        Func<SipRemoveAccountWizardState, SipRemoveAccountWizardViewModel> wizardDialogViewModelProvider,
        IViewModelBase owner,
        ISipFacade sipSettingsFacade,
        IDeviceCache deviceCache,
        IViewService viewService,
        IGeneralUserSettings generalUserSettings,
        DeviceSelectionCommandParameters deviceSelectionParameters)
        : base(viewService, generalUserSettings, deviceSelectionParameters)
    {
        this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
        this.owner = owner;
        this.deviceCache = deviceCache;
        this.sipSettingsFacade = sipSettingsFacade;
    }

    public override void Execute(object parameter)
    {
        SendWizardStartTelemetry();
        // The selection is read once, and this same collection feeds the wizard state, the finish
        // telemetry and the removal request.
        var selectedDevices = deviceCache.Devices.SelectedDevices;
        var state = new SipRemoveAccountWizardState(selectedDevices);
        var wizardViewModel = wizardDialogViewModelProvider(state);
        var dialogResult = ViewService.ShowDialog<SipRemoveAccountWizard>(owner, wizardViewModel);
        // ShowDialog returns a nullable bool, and only true counts as finished, so both false and
        // null take the cancel branch.
        bool successfullyFinished = dialogResult == true;
        if (successfullyFinished)
        {
            SendWizardFinishedTelemetry(selectedDevices);
            // Create a task but don't do anything, just window to close and it will be ok..
            var deviceIds = selectedDevices.Select(x => x.DeviceId).ToList();
            // FailOnFaulted is chained on the returned task instead of awaiting it, so Execute
            // does not wait for the removal to complete.
            sipSettingsFacade.StartRemoveAccountsAsync(deviceIds)
                .FailOnFaulted();
        }
        else
        {
            SendWizardCancelTelemetry();
        }
    }

    private static void SendWizardStartTelemetry()
    {
        Telemetry.Event(TelemetryCategory.Sip, "SipRemoveAccountsWizardStarted");
    }

    private static void SendWizardCancelTelemetry()
    {
        Telemetry.Event(TelemetryCategory.Sip, "SipRemoveAccountsWizardCanceled");
    }

    private static void SendWizardFinishedTelemetry(ReadOnlyCollection<DeviceViewModel> selectedDevices)
    {
        var deviceCount = selectedDevices.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // Groups devices by the (Model, FirmwareVersion) pair and turns each group into a small
        // string map. For example, two devices of model A on firmware 1.0 and one of model B on
        // 2.0 give two maps with counts "2" and "1". Counts are formatted with the invariant
        // culture, so the numbers read the same on any locale.
        var deviceGroupCounts = selectedDevices
            .GroupBy(x => (x.Model, x.FirmwareVersion))
            .ToDictionary(x => x.Key, x => x.Count())
            .Select(x => new Dictionary<string, string>
            {
                { "model", x.Key.Model },
                { "firmware", x.Key.FirmwareVersion },
                { "count", x.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) }
            })
            .ToList();
        // Produces a JSON array of objects with model, firmware and count string properties, sent
        // as one value in the flat string dictionary below.
        var jsonString = System.Text.Json.JsonSerializer.Serialize(deviceGroupCounts);
 
        var telemetryFinishedData = new Dictionary<string, string>
        {
            { "DeviceCount", deviceCount },
            { "DeviceGroupCounts", jsonString },
        };
        // Unlike the start and cancel events, this one carries a data dictionary and goes through
        // EventDynamicKey.
        Telemetry.EventDynamicKey(TelemetryCategory.Sip, "SipRemoveAccountsWizardFinished", telemetryFinishedData);
    }
}
