namespace WindowsClientApi.Common.LicensingNew
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// A server's system description (its devices and licences) for the licence service: sent online, or fetched
    /// for an offline registration.
    /// </summary>
    [ServiceContract]
    public interface ISystemDescriptionFacade
    {
        Task SendSystemDescriptionAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// The system description as the file a user takes to the licence service by hand.
        /// </summary>
        Task<string> GetSystemDescriptionAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
