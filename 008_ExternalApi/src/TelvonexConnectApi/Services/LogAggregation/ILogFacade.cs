using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.TelvonexConnectApi.Services.LogAggregation
{
    /// <summary>
    /// Collects the server log files. The call takes no arguments.
    /// </summary>
    [ServiceContract]
    public interface ILogFacade
    {
        /// <summary>
        /// Gets the logs files
        /// </summary>
        /// <returns>LogsDto</returns>
        Task<LogsDto> GetLogsAsync();
    }
}
