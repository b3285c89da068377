/*
 * View model for the SIP settings wizard page that covers enabling SIP, allowing incoming calls,
 * and the SIP, TLS and RTP start ports. Each time the page is applied, ApplyWizardDataToPageAsync
 * loads these input states and the optional CSV column labels from the shared wizard state.
 * AppendToWizardData writes nothing back, so this class only reads from the wizard state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
using Client.Properties;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

internal class EnablePortsViewModel : WizardPageViewModelBase<SipConfigurationWizardState>, IEnablePortsViewModel
{
    public override string Title => Resources.Sip_SettingsWizardPage_EnablePorts_Title;

    public string SipEnableHeader => Resources.Sip_SettingsParameter_EnableSip;

    /// <summary>
    /// Values are kept in the base class store through Get and Set rather than in backing fields.
    /// </summary>
    public ParameterInputStateBool InputStateSipEnable
    {
        get => Get<ParameterInputStateBool>();
        set => Set(value);
    }

    public string AllowIncomingCallsHeader => Resources.Sip_SettingsParameter_AllowIncomingSipCalls;

    public ParameterInputStateBool InputStateAllowIncomingCalls
    {
        get => Get<ParameterInputStateBool>();
        set => Set(value);
    }

    public string SipPortHeader => Resources.Sip_SettingsParameter_SipPort;

    public ParameterInputStateInt InputStateSipPort
    {
        get => Get<ParameterInputStateInt>();
        set => Set(value);
    }

    public string InputStateSipPortUnitLabel
    {
        get => Get<string>();
        set => Set(value);
    }

    public string TlsPortHeader => Resources.Sip_SettingsParameter_TlsPort;

    public ParameterInputStateInt InputStateTlsPort
    {
        get => Get<ParameterInputStateInt>();
        set => Set(value);
    }

    public string InputStateTlsPortUnitLabel
    {
        get => Get<string>();
        set => Set(value);
    } 

    public string RtpStartPortHeader => Resources.Sip_SettingsParameter_RtpStartPort;

    public ParameterInputStateInt InputStateRtpStartPort
    {
        get => Get<ParameterInputStateInt>();
        set => Set(value);
    }

    public string InputStateRtpStartPortUnitLabel
    {
        get => Get<string>();
        set => Set(value);
    }

    public IReadOnlyList<string> CsvColumnReferenceLabels { get; set; }

    /// <summary>
    /// The direction argument is ignored, so the page shows the same wizard-state inputs whichever
    /// way the user arrives. The method completes synchronously.
    /// </summary>
    public override Task ApplyWizardDataToPageAsync(SipConfigurationWizardState wizardState, WizardDirection direction)
    {
        InputStateSipEnable = wizardState.InputStates.SipEnable;
        InputStateAllowIncomingCalls = wizardState.InputStates.AllowIncomingCalls;

        InputStateSipPort = wizardState.InputStates.SipPort;
        InputStateTlsPort = wizardState.InputStates.TlsPort;
        InputStateRtpStartPort = wizardState.InputStates.RtpStartPort;

        // Null when the wizard state has no CSV manager.
        CsvColumnReferenceLabels = wizardState.CsvManager?.CsvColumnReferenceLabels;

        return Task.CompletedTask; 
    }

    /// <summary>
    /// Empty, so leaving this page writes none of its properties into the wizard state.
    /// </summary>
    public override void AppendToWizardData(SipConfigurationWizardState wizardState, WizardDirection direction)
    {
    }
}
