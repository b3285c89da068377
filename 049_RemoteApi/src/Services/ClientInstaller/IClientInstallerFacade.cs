namespace WindowsClientApi.Services.ClientInstaller
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Remoting.Common;

    /// <summary>
    /// The client installer of the server at an address (before log-on, for switching to the server's client
    /// version), fetched chunk by chunk.
    /// </summary>
    [ServiceContract]
    public interface IClientInstallerFacade
    {
        Task<ClientInstallerResponseDto> DownloadClientAsync(RemoteUri serverUri, ClientInstallerRequestDto request, CancellationToken ct);
    }
}
