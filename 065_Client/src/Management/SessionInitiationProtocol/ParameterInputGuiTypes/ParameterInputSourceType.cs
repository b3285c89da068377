/*
 * Defines three parameter input sources: NoChange, SameForAll and Individual.
 */
namespace Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes
{
    public enum ParameterInputSourceType
    {
        NoChange,
        SameForAll,
        Individual
    }
}
