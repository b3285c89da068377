using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Video.ExternalData.Management.Dtos;

namespace ExternalApi.AcsApi.Video.ExternalData.Management
{
    /// <summary>
    /// Lists, adds, updates and removes external data sources. Only the add call returns data.
    /// </summary>
    [ServiceContract]
    public interface IExternalDataSourceFacade
    {
        /// <summary>
        /// Gets Range for External Data Source List.
        /// Allows you to get a list of external data sources
        /// </summary>
        Task<GetExternalDataSourceResponseDto> GetExternalDataSourceListAsync(RangeDto range, CancellationToken token);

        /// <summary>
        /// Add a new external data source
        /// </summary>
        Task<AddExternalDataSourceResponseDto> AddExternalDataSourceAsync(
            AddExternalDataSourceRequestDto addExternalDataSourceRequest,
            CancellationToken ct);

        /// <summary>
        /// Update external data source
        /// </summary>
        Task UpdateExternalDataSourceAsync(
            UpdateExternalDataSourceRequestDto updateExternalDataSourceRequest,
            CancellationToken ct);

        /// <summary>
        /// Remove external data source
        /// </summary>
        Task RemoveExternalDataSourceAsync(
            RemoveExternalDataSourceRequestDto removeExternalDataSourceRequest,
            CancellationToken ct);
    }
}
