namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

    /// <summary>
    /// What callers use of <see cref="CallAudioViewModel"/>.
    /// </summary>
    internal interface ICallAudioViewModel : IWizardPage<SipConfigurationWizardState>
    {
        string AudioDirectionHeader { get; }

        ParameterInputStateDropDown InputStateAudioDirection { get; set; }

        List<string> ValueForAllOptionLabelsAudioDirection { get; }

        string DtmfPayloadTypeHeader { get; }

        ParameterInputStateInt InputStateDtmfPayloadType { get; set; }

        string InputStateDtmfPayloadTypeUnitLabel { get; set; }

        string CallingTimeoutHeader { get; }

        string CallingTimeoutUnit { get; }

        ParameterInputStateInt InputStateCallingTimeout { get; set; }

        string IncomingCallingTimeoutHeader { get; }

        string IncomingCallingTimeoutUnit { get; }

        ParameterInputStateInt InputStateIncomingCallingTimeout { get; set; }

        string MaxCallDurationHeader { get; }

        string MaxCallDurationUnit { get; }

        string InfiniteCallDurationLabel { get; }

        ParameterInputStateIntAndCheckBox InputStateMaxCallDuration { get; set; }

        IReadOnlyList<string> CsvColumnReferenceLabels { get; set; }
    }
}
