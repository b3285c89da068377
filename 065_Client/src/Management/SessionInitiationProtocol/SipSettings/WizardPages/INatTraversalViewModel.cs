namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="NatTraversalViewModel"/>.
    /// </summary>
    internal interface INatTraversalViewModel : IWizardPage<SipConfigurationWizardState>
    {
        string IceGroupHeader { get; }

        string IceEnableHeader { get; }

        ParameterInputStateBool InputStateIceEnable { get; set; }

        string TurnGroupHeader { get; }

        string TurnEnableHeader { get; }

        ParameterInputStateBool InputStateTurnEnable { get; set; }

        string TurnServerAddressHeader { get; }

        ParameterInputStateString InputStateTurnServerAddress { get; set; }

        string TurnUserNameHeader { get; }

        ParameterInputStateString InputStateTurnUserName { get; set; }

        string TurnPasswordHeader { get; }

        ParameterInputStateString InputStateTurnPassword { get; set; }

        string StunGroupHeader { get; }

        string StunEnableHeader { get; }

        ParameterInputStateBool InputStateStunEnable { get; set; }

        string StunServerAddressHeader { get; }

        ParameterInputStateString InputStateStunServerAddress { get; set; }

        IReadOnlyList<string> CsvColumnReferenceLabels { get; set; }
    }
}
