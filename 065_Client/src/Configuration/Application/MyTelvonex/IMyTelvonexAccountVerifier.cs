namespace Client.Configuration.Application.MyTelvonex
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// What callers use of <see cref="Private.MyTelvonexAccountVerifier"/>.
    /// </summary>
    public interface IMyTelvonexAccountVerifier
    {
        Task<MyTelvonexAccountResult> CheckTelvonexIdentityAsync(ServerId serverId, string userName, string password, CancellationToken ct);
    }
}
