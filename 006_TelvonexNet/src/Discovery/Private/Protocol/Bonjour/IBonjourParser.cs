/*
 * Turns a raw Bonjour byte payload into a BonjourDevice.
 */
namespace Telvonex.Net.Discovery.Private.Protocol.Bonjour
{
    interface IBonjourParser
    {
        BonjourDevice Parse(byte[] data);
    }
}
