namespace CA.Core.OldClientSwitch
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A connection to an older server's client switch.
    /// </summary>
    public interface IOldClientSwitchConnection : IDisposable
    {
        /// <summary>
        /// Writes the server's client installer to the stream.
        /// </summary>
        Task DownloadClientInstallerAsync(Stream destination, CancellationToken ct);
    }
}
