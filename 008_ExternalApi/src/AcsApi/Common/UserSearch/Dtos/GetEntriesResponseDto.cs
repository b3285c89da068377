using System.Collections.Generic;

namespace ExternalApi.AcsApi.Common.UserSearch.Dtos
{
    /// <summary>
    /// Contains entries for the domain search.
    /// </summary>
    public class GetEntriesResponseDto
    {
        /// <summary>
        /// Paged domain search result; each entry maps an attribute name to its values.
        /// </summary>
        public GetEntriesResponseDto(
            IReadOnlyList<IReadOnlyDictionary<string, string[]>> entries,
            int totalNumberMatches, 
            bool containsLastEntry)
        {
            Entries = entries;
            // May exceed Entries.Count when only part of the matches is returned.
            TotalNumberMatches = totalNumberMatches;
            ContainsLastEntry = containsLastEntry;
        }

        /// <summary>
        /// Gets the list of entries in text format.
        /// </summary>
        public IReadOnlyList<IReadOnlyDictionary<string, string[]>> Entries {get;}

        /// <summary>
        /// Gets the number of entities that matched the search query.
        /// </summary>
        public int TotalNumberMatches { get; }
        
        /// <summary>
        /// Gets a value indicating whether or not the results contain the last entry that fits the search query.
        /// </summary>
        public bool ContainsLastEntry { get; }
    }
}
