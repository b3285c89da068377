using Telvonex.Core;
using System.Threading;
using System.Threading.Tasks;

namespace SystemReport.Private
{
    /// <summary>
    /// Interface for system report service.
    /// </summary>
    public interface ISystemReportService
    {
        /// <summary>
        /// Generates the report asynchronous.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="includeDb">if set to <c>true</c> [include database].</param>
        /// <param name="progress">The progress.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns><c>void</c>.</returns>
        Task GenerateReportAsync(string filePath, bool includeDb, IResults<int> progress, CancellationToken ct);
    }
}
