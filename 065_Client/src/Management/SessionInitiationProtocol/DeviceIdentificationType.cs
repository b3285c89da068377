/*
 * Defines three device identification kinds: Address, MacAddress and Port.
 */
namespace Client.Management.SessionInitiationProtocol
{
    public enum DeviceIdentificationType
    {
        Address,
        MacAddress,
        Port
    }
}
