namespace Client.Common.RemoteAccess.Private
{
    using Telvonex.RemoteAccess.Connection;

    /// <summary>
    /// Implementation of what an executable should return about itself.
    /// </summary>
    internal class SoftwareInfo :
        ISoftwareInfo
    {
        /// <summary>
        /// A fixed name that the remote access connection layer uses to identify this client.
        /// </summary>
        public string SoftwareName { get; } = "PribeVo";
    }
}
