/*
 * Event data carrying a read-only list of search results of type TModel, fixed at construction
 * with no setter.
 */
using System;
using System.Collections.Generic;

namespace Client.Logs
{
    public class SearchResultsEventArgs<TModel> : EventArgs
    {
        public SearchResultsEventArgs(IReadOnlyList<TModel> results)
        {
            Results = results;
        }

        public IReadOnlyList<TModel> Results { get; }
    }
}
