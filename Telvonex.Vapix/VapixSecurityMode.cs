namespace Telvonex.Vapix
{
    /// <summary>
    /// HTTP authentication scheme used towards a device.
    /// </summary>
    public enum VapixSecurityMode
    {
        Basic,
        Digest,
    }
}
