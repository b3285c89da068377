/*
 * Generic log service contract: it keeps live and search result lists, raises events for added and
 * removed live logs and for search results or their reset, and searches asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.UI.Controls.DateTimePicker;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.Private
{
    public interface ILogBaseService<TModel>
    {
        event EventHandler<LiveLogEventArgs<TModel>> LiveLogAdded;
        event EventHandler<LiveLogEventArgs<TModel>> LiveLogRemoved;
        event EventHandler<EventArgs> SearchResultReset;
        event EventHandler<SearchResultsEventArgs<TModel>> SearchResults;

        IList<TModel> GetLiveLogList();
        IList<TModel> GetSearchLogList();

        /// <summary>
        /// The search is bounded by a date-time interval and can be cancelled through the token.
        /// </summary>
        Task SearchAsync(DateTimeInterval searchInterval, CancellationToken ct);
    }
}
