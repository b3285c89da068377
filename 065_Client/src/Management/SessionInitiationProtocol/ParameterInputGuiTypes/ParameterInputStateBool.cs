/*
 * Input state for a boolean parameter, holding the one value applied to all devices.
 */
namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputStateBool : ParameterInputState
    {
        public ParameterInputStateBool(bool initialValueForAll)
        {
            ValueForAll = initialValueForAll;
        }

        public bool ValueForAll { get; set; }
    }
}
