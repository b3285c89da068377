namespace Telvonex.Vapix
{
    /// <summary>
    /// Access level a request needs on the device.
    /// </summary>
    public enum UserGroup
    {
        Viewer,
        Operator,
        Admin,
    }
}
