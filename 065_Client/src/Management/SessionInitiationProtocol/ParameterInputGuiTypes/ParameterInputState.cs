/*
 * Source choice and CSV column index shared by every parameter input state.
 */
namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public abstract class ParameterInputState
    {
        public ParameterInputSourceType ValueInputSource { get; set; }

        public int? CsvColumnIndexToUse { get; set; }
    }
}
