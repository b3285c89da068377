namespace Client.Configuration.SystemTab {
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Interface for determine if an TELVONEX identity login is valid
    /// </summary>
    public interface IMyTelvonexAccountVerifier {
        /// <summary>
        /// Canceled is zero, so a default result counts as cancelled rather than succeeded.
        /// </summary>
        Task<MyTelvonexAccountResult> CheckTelvonexIdentityAsync(ServerId serverId, string userName, string password, CancellationToken ct);
    }
}
