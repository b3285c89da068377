/*
 * Input state holding one drop-down index that applies to all devices.
 */
namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public class ParameterInputStateDropDown : ParameterInputState
    {
        public ParameterInputStateDropDown(int initialIndexAll)
        {
            IndexForAll = initialIndexAll;
        }

        public int IndexForAll { get; set; }
    }
}
