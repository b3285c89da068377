namespace Client.Common.RemoteAccess.Private
{
    using Telvonex.RemoteAccess.Connection;

    /// <summary>
    /// What callers use of <see cref="SoftwareInfo"/>.
    /// </summary>
    internal interface ISoftwareInfo
    {
        string SoftwareName { get; }
    }
}
