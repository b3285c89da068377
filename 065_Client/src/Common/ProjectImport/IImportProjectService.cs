using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.ProjectImport
{
    /// <summary>
    /// Import project service.
    /// </summary>
    public interface IImportProjectService
    {
        /// <summary>
        /// Gets project file from given token.
        /// </summary>
        /// <param name="serverId">The server id.</param>
        /// <param name="token">The token that identifies the project.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>Name of saved file, or null if something went wrong.</returns>
        Task<string> GetSiteDesignerProjectAsync(ServerId serverId, string token, CancellationToken ct);
    }
}
