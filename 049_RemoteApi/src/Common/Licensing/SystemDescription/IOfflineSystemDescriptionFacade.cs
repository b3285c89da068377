/*
 * Declares a contract whose only operation returns a server's system description as a single
 * string.
 */
namespace WindowsClientApi.Common.Licensing.SystemDescription
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    [ServiceContract]
    public interface IOfflineSystemDescriptionFacade
    {
        Task<string> GetSystemDescriptionAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
