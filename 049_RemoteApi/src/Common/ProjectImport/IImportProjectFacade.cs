namespace WindowsClientApi.Common.ProjectImport
{
    using Common.ServerManagement;

    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Provides services to retrieve site design data
    /// </summary>
    [ServiceContract]
    public interface IImportProjectFacade
    {
        /// <summary>
        /// Get the project from the Site Designer
        /// </summary>
        /// <param name="serverIdDto">Server to target this call towards</param>
        /// <param name="token">SolmeBex access token</param>
        /// <param name="ct"><see cref="CancellationToken"/></param>
        /// <returns>The project data</returns>
        Task<string> GetSiteDesignerProjectAsync(ServerIdDto serverIdDto, string token, CancellationToken ct);
    }
}
