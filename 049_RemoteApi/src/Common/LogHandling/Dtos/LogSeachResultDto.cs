namespace WindowsClientApi.Common.LogHandling.Dtos
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Search result object for the log entry search
    /// </summary>
    [DataContract]
    public class LogSeachResultDto : Dto
    {
        /// <summary>
        /// Initialize a new instance of <see cref="LogSeachResultDto"/>
        /// </summary>
        /// <param name="results">Containing <see cref="AuditOrEventObjectDto"/> results</param>
        /// <param name="currentNumberResultsReturned">The results returned in this result dto. Ex. 100 results returned in this instance. totalNumber results could be 1000</param>
        /// <param name="totalNumberResults">Total results on the search criteria. Even though 1000 results with the search query. Only 100 would be returned.</param>
        public LogSeachResultDto(IReadOnlyList<AuditOrEventObjectDto> results, int currentNumberResultsReturned, int totalNumberResults)
        {
            // The current count is for this page and the total for the whole search; with 100
            // shown out of 1000 matches, they are 100 and 1000.
            TotalNumberResults = totalNumberResults;
            Results = results;
            // The count is passed separately and is not checked against Results.Count.
            CurrentNumberResultsReturned = currentNumberResultsReturned;
        }

        /// <summary>
        /// The search results.
        /// </summary>
        [DataMember]
        public IReadOnlyList<AuditOrEventObjectDto> Results { get; private set; }

        /// <summary>
        /// The number of results returned.
        /// </summary>
        [DataMember]
        public int CurrentNumberResultsReturned { get; private set; }

        /// <summary>
        /// Total results numbers. If the limit is 100 and total results are 1000. 1000 would be returned in this instance.
        /// </summary>
        [DataMember]
        public int TotalNumberResults { get; private set; }
    }
}
