/*
 * Runs the SIP settings wizard as a modal dialog and, when the dialog closes with a true result,
 * sends the per-device settings the wizard gathered to the SIP facade. Each run creates a new
 * SipConfigurationWizardState and passes it to the view model factory, so the wizard pages fill
 * the same object that Execute reads after the dialog closes. Telemetry marks each run: a start
 * event, then either a cancel event or a finished event. The finished event's metadata summarizes
 * device counts and how each parameter was entered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CA.Core.Telemetring;
using Client.Application.Settings;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;
using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipSettings;

/// <summary>
/// Command for executing the Sip Configuration Wizard
/// Opens the wizard and applies the sip settings when exiting the wizard with the save button
/// </summary>
internal class SipConfigurationWizardCommand : DeviceSelectionWithoutErrorsCommandBase, ISipConfigurationWizardCommand
{
    /// <summary>
    /// Factory that builds the wizard view model around a given state object, which ties the pages
    /// to the state this command inspects afterwards.
    /// </summary>
    private readonly Func<SipConfigurationWizardState, ISipConfigurationWizardViewModel> _wizardDialogViewModelProvider;
    /// <summary>
    /// The view model the dialog is shown over.
    /// </summary>
    private readonly IViewModelBase _owner;
    private readonly IDeviceCache _deviceCache;
    private readonly ISipFacade _sipSettingsFacade;

    public SipConfigurationWizardCommand(
        Func<SipConfigurationWizardState, ISipConfigurationWizardViewModel> wizardDialogViewModelProvider,
        IViewModelBase owner,
        IViewService viewService,
        IDeviceCache deviceCache,
        ISipFacade sipSettingsFacade,
        IGeneralUserSettings generalUserSettings,
        DeviceSelectionCommandParameters deviceSelectionParameters) :
        base(viewService, generalUserSettings, deviceSelectionParameters)
    {
        _wizardDialogViewModelProvider = wizardDialogViewModelProvider;
        _owner = owner;
        _deviceCache = deviceCache;
        _sipSettingsFacade = sipSettingsFacade;
    }

    /// <summary>
    /// ShowDialog blocks until the wizard closes, so everything after it sees the final wizard
    /// state.
    /// </summary>
    public override void Execute(object parameter)
    {
        SendWizardStartTelemetry();
        // A new state per run keeps input, CSV data and results from a previous wizard session out
        // of this one.
        var wizardState = new SipConfigurationWizardState(_deviceCache);
        var wizardDialogViewModel = _wizardDialogViewModelProvider(wizardState);
        var dialogResult = ViewService.ShowDialog<SipConfigurationWizard>(_owner, wizardDialogViewModel);
        // A null or false dialog result both count as not finished, so closing the window any
        // other way is reported as a cancel.
        var hasFinished = dialogResult == true;

        if (hasFinished)
        {
            // Reads the parameters and input states that the pages stored in the shared state
            // object.
            SendWizardFinishedTelemetry(wizardState.DeviceCache, wizardState.InputStates, wizardState.DeviceParameters);
        }
        else
        {
            SendWizardCancelTelemetry();
        }

        // The state starts with DeviceParameters set to null, so when no page stored any settings,
        // or stored an empty list, nothing is applied even though the finished event was sent.
        if (hasFinished && wizardState.DeviceParameters is { Count: > 0 })
        {
            _ = _sipSettingsFacade.StartApplyDeviceSipSettingsAsync(wizardState.DeviceParameters.Select(x => SipSettingsDtoConverters.ToDeviceSipSettingsDto(x)).ToList()).FailOnFaulted(); // Task is only awaited for exception handling, not controlling the user experience
        }
    }

    private static void SendWizardStartTelemetry()
    {
        Telemetry.Event(TelemetryCategory.Sip, "SipUpdateSettingsWizardStarted");
    }

    private static void SendWizardCancelTelemetry()
    {
        Telemetry.Event(TelemetryCategory.Sip, "SipUpdateSettingsWizardCanceled");
    }

    /// <summary>
    /// Builds the finished-event metadata from three string values: the number of configured
    /// devices, a JSON array of model and firmware group counts, and a JSON object naming how each
    /// parameter was entered.
    /// </summary>
    private static void SendWizardFinishedTelemetry(IDeviceCache deviceCache, ParameterInputStates parameterInputStates, IReadOnlyList<DeviceSipSettings> settingsList)
    {
        // Invariant culture keeps the count free of locale-specific digit formatting, so five
        // devices always give "5".
        string deviceCount = settingsList.Count.ToString(CultureInfo.InvariantCulture);
        // Turns each settings entry into the server and device id pair used to look up the cached
        // devices.
        IEnumerable<IdDto> ids = settingsList.Select(x => new IdDto(x.DeviceServerId, x.DeviceId));
        // The model and firmware grouping below counts these looked-up view models, not the
        // settings entries themselves.
        IEnumerable<DeviceViewModel> devices = deviceCache.Devices.GetDeviceViewModels(ids);

        // One entry per Model/Firmware combination e.g. [{"model":"M4228-LVE","firmware":"12.2.78","count":"2"},{"model":"M3205-LVE","firmware":"12.0.188","count":"3"}]
        List<Dictionary<string, string>> deviceGroupCounts = devices
            .GroupBy(x => (x.Model, x.FirmwareVersion))
            .ToDictionary(x => x.Key, x => x.Count())
            .Select(x => new Dictionary<string, string> 
                {
                    { "model", x.Key.Model },
                    { "firmware", x.Key.FirmwareVersion },
                    { "count", x.Value.ToString(CultureInfo.InvariantCulture) }
                })
            .ToList();
        // For example, two devices sharing one model and firmware and three sharing another give
        // two entries with counts "2" and "3".
        string deviceGroupCountsJson = JsonSerializer.Serialize(deviceGroupCounts);

        // e.g. {"SipEnable":"sameForAll","DestinationAddress":null,"RtpStartPort":"individual"}
        Dictionary<string, ParameterInputSourceType> parameterInputSources = new()
        {
            { nameof(parameterInputStates.SipEnable), parameterInputStates.SipEnable.ValueInputSource },
            { nameof(parameterInputStates.AllowIncomingCalls), parameterInputStates.AllowIncomingCalls.ValueInputSource },
            { nameof(parameterInputStates.CallingTimeout), parameterInputStates.CallingTimeout.ValueInputSource },
            { nameof(parameterInputStates.IncomingCallingTimeout), parameterInputStates.IncomingCallingTimeout.ValueInputSource },
            { nameof(parameterInputStates.MaxCallDuration), parameterInputStates.MaxCallDuration.ValueInputSource },
            { nameof(parameterInputStates.SipPort), parameterInputStates.SipPort.ValueInputSource },
            { nameof(parameterInputStates.TlsPort), parameterInputStates.TlsPort.ValueInputSource },
            { nameof(parameterInputStates.RtpStartPort), parameterInputStates.RtpStartPort.ValueInputSource },
            { nameof(parameterInputStates.IceEnable), parameterInputStates.IceEnable.ValueInputSource },
            { nameof(parameterInputStates.TurnEnable), parameterInputStates.TurnEnable.ValueInputSource },
            { nameof(parameterInputStates.TurnServerAddress), parameterInputStates.TurnServerAddress.ValueInputSource },
            { nameof(parameterInputStates.TurnUserName), parameterInputStates.TurnUserName.ValueInputSource },
            { nameof(parameterInputStates.TurnPassword), parameterInputStates.TurnPassword.ValueInputSource },
            { nameof(parameterInputStates.StunEnable), parameterInputStates.StunEnable.ValueInputSource },
            { nameof(parameterInputStates.StunServerAddress), parameterInputStates.StunServerAddress.ValueInputSource },
            { nameof(parameterInputStates.AudioDirection), parameterInputStates.AudioDirection.ValueInputSource },
            { nameof(parameterInputStates.DtmfPayloadType), parameterInputStates.DtmfPayloadType.ValueInputSource }
        };

        // Only parameters gathered via sameForAll or individual input
        Dictionary<string, string> inputSourceParameters = parameterInputSources
            .ToDictionary(x => x.Key,
                          x => x.Value switch
                          {
                              ParameterInputSourceType.SameForAll => "sameForAll",
                              ParameterInputSourceType.Individual => "individual",
                              _ => null
                          })
            .Where(x => x.Value != null)
            .ToDictionary(x => x.Key, x => x.Value);

        // Any input source other than SameForAll or Individual maps to null and is filtered out.
        // If only SipEnable and RtpStartPort were entered that way, this gives a JSON object with
        // just those two keys out of the seventeen listed.
        string inputSourceParametersJson = JsonSerializer.Serialize(inputSourceParameters);

        // Every metadata value is a string, so the two groupings go in as serialized JSON.
        var metadata = new Dictionary<string, string>
        {
            { "DeviceCount", deviceCount },
            { "DeviceGroupCounts", deviceGroupCountsJson },
            { "Parameters", inputSourceParametersJson }
        };
        // The event carries the three metadata keys built above.
        Telemetry.EventDynamicKey(TelemetryCategory.Sip, "SipUpdateSettingsWizardFinished", metadata);
    }
}
