/*
 * Holds one external data search request: a time range, a search text and the data sources to
 * search. ToString gives a one-line invariant-culture summary of it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace Client.Recordings.ExternalData.Private
{
    class ExternalDataConfiguration
    {
        public ExternalDataConfiguration(DateTime start, DateTime end, string searchText, IReadOnlyList<ExternalDataSourceItemModel> searchDataSources)
        {
            Start = start;
            End = end;
            SearchText = searchText;
            SearchDataSources = searchDataSources;
        }

        public DateTime Start { get; }

        public DateTime End { get; }

        public string SearchText { get; }

        /// <summary>
        /// The only property that can be replaced after construction.
        /// </summary>
        public IReadOnlyList<ExternalDataSourceItemModel> SearchDataSources { get; set; }

        public override string ToString()
        {
            // With null sources the summary shows '' instead of throwing. Otherwise each item's
            // own ToString is joined with commas.
            var searchDataSourcesAsString = SearchDataSources == null ? string.Empty : string.Join(", ", this.SearchDataSources);
            
            return string.Format(CultureInfo.InvariantCulture, "Start: {0}, End: {1}, Text: {2}, Sources: '{3}'", Start, End, SearchText, searchDataSourcesAsString);
        }
    }
}
