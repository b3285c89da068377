/*
 * View model for the SIP settings wizard page on call audio. It covers audio direction, DTMF
 * payload type, outgoing and incoming calling timeouts, and a maximum call duration that has an
 * infinite option. Titles, headers and unit texts come from localized resources. When the page is
 * applied, ApplyWizardDataToPageAsync copies the matching input states from the shared
 * SipConfigurationWizardState into bindable properties. It also takes the CSV column labels when a
 * CSV manager exists. AppendToWizardData writes nothing back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

internal class CallAudioViewModel : WizardPageViewModelBase<SipConfigurationWizardState>, ICallAudioViewModel
{
    public override string Title => Resources.Sip_SettingsWizardPage_CallAudio_Title;

    public string AudioDirectionHeader => Resources.Sip_SettingsParameter_AudioDirection;

    public ParameterInputStateDropDown InputStateAudioDirection
    {
        get => Get<ParameterInputStateDropDown>();
        set => Set(value);
    }

    /// <summary>
    /// Labels for the audio direction drop-down, rebuilt as a new list on every read. The loop
    /// walks indexes 0 to OptionsCount minus 1 and maps each one through
    /// StreamDirectionComboBoxItemsOrder. So the label at position i belongs to the direction that
    /// order assigns to index i, whatever the enum order is.
    /// </summary>
    public List<string> ValueForAllOptionLabelsAudioDirection 
    {
        get
        {
            var mapping = new Dictionary<StreamDirection, string>
            {
                { StreamDirection.SendOnly, Resources.Sip_StreamDirection_SendOnly },
                { StreamDirection.ReceiveOnly, Resources.Sip_StreamDirection_ReceiveOnly },
                { StreamDirection.SendReceive, Resources.Sip_StreamDirection_SendReceive },
            };

            var valuesInOrder = new List<string>();
            for (var i = 0; i < StreamDirectionComboBoxItemsOrder.OptionsCount; i++)
            {
                // The dictionary indexer throws KeyNotFoundException if the order yields a
                // direction other than the three mapped here.
                valuesInOrder.Add(mapping[StreamDirectionComboBoxItemsOrder.GetStreamDirection(i)]);
            }
            return valuesInOrder;
        }
    } 

    public string DtmfPayloadTypeHeader => Resources.Sip_SettingsParameter_DtmfPayloadType;

    public ParameterInputStateInt InputStateDtmfPayloadType
    {
        get => Get<ParameterInputStateInt>();
        set => Set(value);
    }

    public string InputStateDtmfPayloadTypeUnitLabel
    {
        get => Get<string>();
        set => Set(value);
    }

    public string CallingTimeoutHeader => Resources.Sip_SettingsParameter_CallingTimeout;

    public string CallingTimeoutUnit => Resources.Sip_UnitSeconds;

    public ParameterInputStateInt InputStateCallingTimeout
    {
        get => Get<ParameterInputStateInt>();
        set => Set(value);
    }

    public string IncomingCallingTimeoutHeader => Resources.Sip_SettingsParameter_IncomingCallTimeout;

    public string IncomingCallingTimeoutUnit => Resources.Sip_UnitSeconds;

    public ParameterInputStateInt InputStateIncomingCallingTimeout
    {
        get => Get<ParameterInputStateInt>();
        set => Set(value);
    }

    public string MaxCallDurationHeader => Resources.Sip_SettingsParameter_EndCallsAfter;

    public string MaxCallDurationUnit => Resources.Sip_UnitSeconds;

    public string InfiniteCallDurationLabel => Resources.Sip_SettingsParameter_InfiniteCallDuration;

    public ParameterInputStateIntAndCheckBox InputStateMaxCallDuration 
    {
        get => Get<ParameterInputStateIntAndCheckBox>();
        set => Set(value);
    }

    public IReadOnlyList<string> CsvColumnReferenceLabels { get; set; }

    /// <summary>
    /// The direction argument is ignored, so moving forward or back onto this page reloads the same
    /// input states from the wizard state. The method completes synchronously and returns an
    /// already finished task.
    /// </summary>
    public override Task ApplyWizardDataToPageAsync(SipConfigurationWizardState wizardState, WizardDirection direction) 
    {
        InputStateAudioDirection = wizardState.InputStates.AudioDirection;

        InputStateDtmfPayloadType = wizardState.InputStates.DtmfPayloadType;
        InputStateCallingTimeout = wizardState.InputStates.CallingTimeout;
        InputStateIncomingCallingTimeout = wizardState.InputStates.IncomingCallingTimeout;
        InputStateMaxCallDuration = wizardState.InputStates.MaxCallDuration;

        // The labels become null when the wizard state has no CSV manager.
        CsvColumnReferenceLabels = wizardState.CsvManager?.CsvColumnReferenceLabels;

        return Task.CompletedTask; 
    }

    /// <summary>
    /// Empty, so leaving the page copies nothing from these properties back into the wizard state.
    /// </summary>
    public override void AppendToWizardData(SipConfigurationWizardState wizardState, WizardDirection direction) 
    {
    }
}
