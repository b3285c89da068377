/*
 * Holds one input state object per SIP setting, each created with its starting values when a
 * ParameterInputStates is constructed. Each object is kept for the instance's lifetime, so every
 * panel bound to a property works on the same object. DiscardAllSelectionsOfCsvColumnsToUse clears
 * the chosen CSV column on the states without touching their values.
 */
using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
using Client.Management.SessionInitiationProtocol.SipSettings;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;

namespace Client.Management.SessionInitiationProtocol.SipSettings
{
    public class ParameterInputStates
    {
        /// <summary>
        /// Each getter-only property with an initializer returns the same instance every time, so
        /// changing a setting means changing values inside that state, not replacing the property.
        /// </summary>
        public ParameterInputStateBool SipEnable { get; } = new ParameterInputStateBool(true);
        public ParameterInputStateBool AllowIncomingCalls { get; } = new ParameterInputStateBool(true);
        public ParameterInputStateInt CallingTimeout { get; } = new ParameterInputStateInt(60, 1, 600);
        public ParameterInputStateInt IncomingCallingTimeout { get; } = new ParameterInputStateInt(60, 1, 600);
        /// <summary>
        /// The only state here that combines an integer with a checkbox, the kind that
        /// ParameterInputPanelIntAndCheckBox displays.
        /// </summary>
        public ParameterInputStateIntAndCheckBox MaxCallDuration { get; } = new ParameterInputStateIntAndCheckBox(3600, false, 1, 86400);
        public ParameterInputStateInt SipPort { get; } = new ParameterInputStateInt(5060, 1024, 65534);
        public ParameterInputStateInt TlsPort { get; } = new ParameterInputStateInt(5061, 1024, 65534);
        public ParameterInputStateInt RtpStartPort { get; } = new ParameterInputStateInt(4000, 1024, 65534);
        public ParameterInputStateBool IceEnable { get; } = new ParameterInputStateBool(true);
        public ParameterInputStateBool TurnEnable { get; } = new ParameterInputStateBool(true);
        public ParameterInputStateString TurnServerAddress { get; } = new ParameterInputStateString("", 256);
        public ParameterInputStateString TurnUserName { get; } = new ParameterInputStateString("", 256);
        public ParameterInputStateString TurnPassword { get; } = new ParameterInputStateString("", 256);
        public ParameterInputStateBool StunEnable { get; } = new ParameterInputStateBool(true);
        public ParameterInputStateString StunServerAddress { get; } = new ParameterInputStateString("", 256);
        /// <summary>
        /// The initial value is the position that GetIndex returns for SendReceive within
        /// StreamDirectionComboBoxItemsOrder, so it depends on that list's order rather than on the
        /// enum value.
        /// </summary>
        public ParameterInputStateDropDown AudioDirection { get; } = new ParameterInputStateDropDown(WizardPages.StreamDirectionComboBoxItemsOrder.GetIndex(StreamDirection.SendReceive));
        public ParameterInputStateInt DtmfPayloadType { get; } = new ParameterInputStateInt(96, 96, 127);

        /// <summary>
        /// Sets CsvColumnIndexToUse to null on the states one by one. A state added above needs its
        /// own line here, or its column choice survives the reset.
        /// </summary>
        public void DiscardAllSelectionsOfCsvColumnsToUse()
        {
            SipEnable.CsvColumnIndexToUse = null;
            AllowIncomingCalls.CsvColumnIndexToUse = null;
            CallingTimeout.CsvColumnIndexToUse = null;
            IncomingCallingTimeout.CsvColumnIndexToUse = null;
            MaxCallDuration.CsvColumnIndexToUse = null;
            SipPort.CsvColumnIndexToUse = null;
            TlsPort.CsvColumnIndexToUse = null;
            RtpStartPort.CsvColumnIndexToUse = null;
            IceEnable.CsvColumnIndexToUse = null;
            TurnEnable.CsvColumnIndexToUse = null;
            TurnServerAddress.CsvColumnIndexToUse = null;
            TurnUserName.CsvColumnIndexToUse = null;
            TurnEnable.CsvColumnIndexToUse = null;
            TurnPassword.CsvColumnIndexToUse = null;
            StunEnable.CsvColumnIndexToUse = null;
            StunServerAddress.CsvColumnIndexToUse = null;
            AudioDirection.CsvColumnIndexToUse = null;
            DtmfPayloadType.CsvColumnIndexToUse = null;
        }
    }
}
