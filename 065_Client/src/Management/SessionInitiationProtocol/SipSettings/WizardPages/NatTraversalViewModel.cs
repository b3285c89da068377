/*
 * View model for the SIP settings wizard page on NAT traversal. The inputs fall into three groups:
 * ICE with an enable switch, TURN with an enable switch, server address, user name and password,
 * and STUN with an enable switch and server address. Group and field headers come from localized
 * resources. ApplyWizardDataToPageAsync loads each input state and the optional CSV column labels
 * from the shared wizard state whenever the page is applied. AppendToWizardData writes nothing
 * back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
using Client.Properties;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

internal class NatTraversalViewModel : WizardPageViewModelBase<SipConfigurationWizardState>, INatTraversalViewModel
{
    public override string Title => Resources.Sip_SettingsWizardPage_NatTraversal_Title;

    /// <summary>
    /// Group headers sit apart from the per-field headers, so the view can title each section (ICE,
    /// TURN, STUN) separately from its inputs.
    /// </summary>
    public string IceGroupHeader => Resources.Sip_SettingsParameterGroup_Ice;

    public string IceEnableHeader => Resources.Sip_SettingsParameter_IceEnable;

    public ParameterInputStateBool InputStateIceEnable
    {
        get => Get<ParameterInputStateBool>();
        set => Set(value);
    }

    public string TurnGroupHeader => Resources.Sip_SettingsParameterGroup_Turn;

    public string TurnEnableHeader => Resources.Sip_SettingsParameter_TurnEnable;

    public ParameterInputStateBool InputStateTurnEnable
    {
        get => Get<ParameterInputStateBool>();
        set => Set(value);
    }

    public string TurnServerAddressHeader => Resources.Sip_SettingsParameter_TurnServerAddress;

    /// <summary>
    /// The TURN address, user name and password all use the string input type, unlike the boolean
    /// enable switches.
    /// </summary>
    public ParameterInputStateString InputStateTurnServerAddress
    {
        get => Get<ParameterInputStateString>();
        set => Set(value);
    }
    public string TurnUserNameHeader => Resources.Sip_SettingsParameter_TurnUsername;

    public ParameterInputStateString InputStateTurnUserName
    {
        get => Get<ParameterInputStateString>();
        set => Set(value);
    }
    public string TurnPasswordHeader => Resources.Sip_SettingsParameter_TurnPassword;

    public ParameterInputStateString InputStateTurnPassword
    {
        get => Get<ParameterInputStateString>();
        set => Set(value);
    }

    public string StunGroupHeader => Resources.Sip_SettingsParameterGroup_Stun;

    public string StunEnableHeader => Resources.Sip_SettingsParameter_StunEnable;

    public ParameterInputStateBool InputStateStunEnable
    {
        get => Get<ParameterInputStateBool>();
        set => Set(value);
    }

    public string StunServerAddressHeader => Resources.Sip_SettingsParameter_StunServerAddress;

    public ParameterInputStateString InputStateStunServerAddress
    {
        get => Get<ParameterInputStateString>();
        set => Set(value);
    }

    public IReadOnlyList<string> CsvColumnReferenceLabels { get; set; }

    /// <summary>
    /// The direction argument is ignored, and all seven input states are reassigned from the wizard
    /// state on every call. The method completes synchronously.
    /// </summary>
    public override Task ApplyWizardDataToPageAsync(SipConfigurationWizardState wizardState, WizardDirection direction)
    {
        InputStateIceEnable = wizardState.InputStates.IceEnable;
 
        InputStateTurnEnable = wizardState.InputStates.TurnEnable;
        InputStateTurnServerAddress = wizardState.InputStates.TurnServerAddress;
        InputStateTurnUserName = wizardState.InputStates.TurnUserName;
        InputStateTurnPassword = wizardState.InputStates.TurnPassword;

        InputStateStunEnable = wizardState.InputStates.StunEnable;
        InputStateStunServerAddress = wizardState.InputStates.StunServerAddress;

        // Null when the wizard state has no CSV manager.
        CsvColumnReferenceLabels = wizardState.CsvManager?.CsvColumnReferenceLabels;
 
        return Task.CompletedTask; 
    }

    /// <summary>
    /// Empty, so this page contributes nothing to the wizard state when it is left.
    /// </summary>
    public override void AppendToWizardData(SipConfigurationWizardState wizardState, WizardDirection direction) 
    {
    }
}
