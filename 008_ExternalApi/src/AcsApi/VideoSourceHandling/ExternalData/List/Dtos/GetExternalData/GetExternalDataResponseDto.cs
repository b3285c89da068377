/*
 * One page of external data results. It holds the records, a total record count typed as long, and
 * a token named for requesting the next page, all stored as passed.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.GetExternalData
{
    public class GetExternalDataResponseDto
    {
        public GetExternalDataResponseDto(
            IList<ExternalDataDto> results,
            long totalNumberOfRecords,
            string nextPageToken)
        {
            Results = results;
            TotalNumberOfRecords = totalNumberOfRecords;
            NextPageToken = nextPageToken;
        }

        public IList<ExternalDataDto> Results { get; }
        public long TotalNumberOfRecords { get; }
        public string NextPageToken { get; }
    }
}
