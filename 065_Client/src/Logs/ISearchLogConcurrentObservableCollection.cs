namespace Client.Logs;

using System.Threading.Tasks;
using Client.Logs.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.ClientCommunication.Servers;
using System;

/// <summary>
/// A paged log search result collection: SearchAsync runs a search over a server, time range and
/// filter text with alarm, audit and event switches, and the page methods load single pages of it.
/// </summary>
public interface ISearchLogConcurrentObservableCollection : IConcurrentObservableCollection<LogModelBase>
{
    int Page { get; }
    long NumberOfResults { get; }
    int NumberOfPages { get; }
    bool MoreThanOnePage { get; }

    IConcurrentObservableCollection<int> PageNumbers { get; }

    DateTime Start { get; }
    DateTime End { get; }

    bool IsLoading { get; }

    Task SearchAsync(ServerId serverId, DateTime start, DateTime end, string filter, bool isSearchAlarms, bool isSearchAudits, bool isSearchEvents);
    Task LoadPageAsync(int p);
    Task LoadPreviousPageAsync();
    Task LoadNextPageAsync();

    /// <summary>
    /// Cancel is synchronous, unlike the search and page loads.
    /// </summary>
    void Cancel();
}
