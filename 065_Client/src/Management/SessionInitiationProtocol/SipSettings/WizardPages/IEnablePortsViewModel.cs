namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="EnablePortsViewModel"/>.
    /// </summary>
    internal interface IEnablePortsViewModel : IWizardPage<SipConfigurationWizardState>
    {
        string SipEnableHeader { get; }

        ParameterInputStateBool InputStateSipEnable { get; set; }

        string AllowIncomingCallsHeader { get; }

        ParameterInputStateBool InputStateAllowIncomingCalls { get; set; }

        string SipPortHeader { get; }

        ParameterInputStateInt InputStateSipPort { get; set; }

        string InputStateSipPortUnitLabel { get; set; }

        string TlsPortHeader { get; }

        ParameterInputStateInt InputStateTlsPort { get; set; }

        string InputStateTlsPortUnitLabel { get; set; }

        string RtpStartPortHeader { get; }

        ParameterInputStateInt InputStateRtpStartPort { get; set; }

        string InputStateRtpStartPortUnitLabel { get; set; }

        IReadOnlyList<string> CsvColumnReferenceLabels { get; set; }
    }
}
