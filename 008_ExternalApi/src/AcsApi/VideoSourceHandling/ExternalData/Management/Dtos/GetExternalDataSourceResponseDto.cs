/*
 * One page of external data sources, with ContainsLastExternalDataSource marking whether the final
 * source is included; both values are fixed at construction.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.Management.Dtos
{
    public class GetExternalDataSourceResponseDto
    {
        public GetExternalDataSourceResponseDto(IList<ExternalDataSourceDto> externalDataSources, bool containsLastExternalDataSource)
        {
            ExternalDataSources = externalDataSources;
            ContainsLastExternalDataSource = containsLastExternalDataSource;
        }

        public IList<ExternalDataSourceDto> ExternalDataSources { get; }
        public bool ContainsLastExternalDataSource { get; }
    }
}
