/*
 * Unpacks a ranged set of external data sources into a plain list and a flag telling whether the
 * range reached the last source; both are set once.
 */
using System.Collections.Generic;

using ExternalApi.AcsApi.Common.Range.Dtos;

namespace ExternalApi.AcsApi.Video.ExternalData.Management.Dtos
{
    public class GetExternalDataSourceResponseDto
    {
        public GetExternalDataSourceResponseDto(RangedEntities<ExternalDataSourceDto> rangedExternalDataSources)
        {
            ExternalDataSources = rangedExternalDataSources.List;
            ContainsLastExternalDataSource = rangedExternalDataSources.ContainsLast;
        }

        public IList<ExternalDataSourceDto> ExternalDataSources { get; }
        public bool ContainsLastExternalDataSource { get; }
    }
}
