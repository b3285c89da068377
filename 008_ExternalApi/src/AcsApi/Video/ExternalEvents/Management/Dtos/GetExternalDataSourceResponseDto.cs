/*
 * One range of external data sources, as returned by GetExternalDataSourceListAsync for a given
 * RangeDto.
 */
using System.Collections.Generic;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos;

namespace ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos {
    public class GetExternalDataSourceResponseDto {
        /// <summary>
        /// Unpacks the ranged result into the list and its ContainsLast flag; a null argument
        /// throws NullReferenceException here.
        /// </summary>
        public GetExternalDataSourceResponseDto(RangedEntities<ExternalDataSourceDto> rangedExternalDataSources) {
            ExternalDataSources = rangedExternalDataSources.List;
            ContainsLastExternalDataSource = rangedExternalDataSources.ContainsLast;
        }

        public IList<ExternalDataSourceDto> ExternalDataSources { get; }
        public bool ContainsLastExternalDataSource { get; }
    }
}
