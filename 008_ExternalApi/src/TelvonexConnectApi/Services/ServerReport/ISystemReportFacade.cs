using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.TelvonexConnectApi.Services.ServerReport
{
    /// <summary>
    /// Check for an empty returned path, because a failed report yields an empty string rather than
    /// an exception.
    /// </summary>
    [ServiceContract]
    public interface ISystemReportFacade
    {
        /// <summary>
        /// Start system report
        /// </summary>
        /// <param name="includeDB">Include database</param>
        /// <param name="outputPath">Path where SystemReport will be created. The server will need read access to the path.</param>
        /// <returns>Full path to report file on success, empty string on failure</returns>
        Task<string> StartSystemReportAsync(bool includeDB, string outputPath);
    }
}
