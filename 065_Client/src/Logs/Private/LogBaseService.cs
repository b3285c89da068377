/*
 * Generic base for log services that hold two lists of models: a live list, newest first and
 * capped at MaxLogEntries, and the results of the last search. Each list has its own lock, and the
 * outer liveLogAddedEventLock serializes every live addition together with its events and
 * trimming. A subclass supplies SearchFunctionAsync, which posts batches to an IResults; the base
 * appends each batch and raises SearchResults. When a server is removed, its entries leave both
 * lists, with LiveLogRemoved raised per live entry and then one SearchResultReset.
 */
namespace Client.Logs.Private;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.WorkspaceLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.LogHandling.Dtos;

public abstract class LogBaseService<TModel> : ILogBaseService<TModel>
{
    public event EventHandler<LiveLogEventArgs<TModel>> LiveLogAdded;
    public event EventHandler<LiveLogEventArgs<TModel>> LiveLogRemoved;
    public event EventHandler<EventArgs> SearchResultReset;
    public event EventHandler<SearchResultsEventArgs<TModel>> SearchResults;

    #region Fields

    /// <summary>
    /// Gives the server of a model; it is used to reject entries from unknown servers and to purge
    /// entries when a server is removed.
    /// </summary>
    private readonly Func<TModel, ServerId> serverIdFunc;
    private readonly IServerInformationService serverInformationService;
    private readonly List<TModel> liveLogs;
    private readonly List<TModel> searchLogs;
    private readonly object liveLogsLock = new object();
    private readonly object searchLogsLock = new object();
    private readonly object liveLogAddedEventLock = new object();

    #endregion Fields

    #region Constructor

    protected LogBaseService(Func<TModel, ServerId> serverIdFunc, IServerInformationService serverInformationService)
    {
        this.serverIdFunc = serverIdFunc;
        this.serverInformationService = serverInformationService;

        liveLogs = new List<TModel>();
        searchLogs = new List<TModel>();

        serverInformationService.ServerRemoved += HandleServerRemoved;
    }

    #endregion Constructor

    #region Properties

    /// <summary>
    /// Num of max entries in a log
    /// </summary>
    protected virtual int MaxLogEntries => 1000;

    #endregion Properties

    #region Methods

    /// <summary>
    /// Get all live logs
    /// </summary>
    /// <returns>Live logs</returns>
    public IList<TModel> GetLiveLogList()
    {
        lock (liveLogsLock)
        {
            // Returns a read-only copy taken under the lock, so callers can enumerate it while
            // other threads add or remove entries.
            return liveLogs.ToList().AsReadOnly();
        }
    }

    /// <summary>
    /// Get all searched logs
    /// </summary>
    /// <returns>Searched logs</returns>
    public IList<TModel> GetSearchLogList()
    {
        lock (searchLogsLock)
        {
            return searchLogs.ToList().AsReadOnly();
        }
    }

    /// <summary>
    /// Search logs between two time instants.
    /// </summary>
    /// <param name="searchInterval">Search start and end time</param>
    /// <param name="ct">Cancellation token</param>
    public async Task SearchAsync(DateTimeInterval searchInterval, CancellationToken ct)
    {
        // The start must be strictly before the end; an equal or reversed interval fails before
        // anything is cleared.
        Parameter.Requires(searchInterval.StartDateTime < searchInterval.EndDateTime);

        try
        {
            Log.Info("Log search started");
            lock (searchLogsLock)
            {
                searchLogs.Clear();
            }

            SearchResultReset?.Invoke(this, EventArgs.Empty);

            // Each batch the subclass posts is appended under the lock and raised as
            // SearchResults, so listeners get results incrementally after the reset.
            var logSearchResultListsResults = new Results<List<TModel>>(logObjects => AddToSearchLogs(logObjects));

            await SearchFunctionAsync(searchInterval, logSearchResultListsResults, ct);

            Log.Info("Log search complete");
        }
        catch (CommunicationException e)
        {
            Log.Warn("Log search failed {0}", e.InnerException);
            // Communication failures are wrapped in LogSearchException and cancellation is
            // rethrown as-is; any other exception passes through unwrapped.
            throw new LogSearchException("Log search failed", e);
        }
        catch (OperationCanceledException)
        {
            Log.Info("Log search canceled");
            throw;
        }
    }

    protected void AddNewLiveLog(TModel addedEntry)
    {
        // The outer lock makes insert, LiveLogAdded and trimming one sequence per entry, so two
        // concurrent adds cannot interleave their events. The inner lock is released before events
        // are raised, so handlers run without holding the list lock.
        lock (liveLogAddedEventLock)
        {
            lock (liveLogsLock)
            {
                if (serverInformationService.Contains(serverIdFunc.Invoke(addedEntry)) == false)
                {
                    return;
                }

                liveLogs.Insert(0, addedEntry);
            }

            LiveLogAdded?.Invoke(this, new LiveLogEventArgs<TModel>(addedEntry));
            // Removes from the end (oldest) until the count is back within the cap; with a cap of
            // 3000 and 3001 entries after the insert, exactly one entry is removed and one
            // LiveLogRemoved is raised.
            while (LiveLogsCount() > MaxLogEntries)
            {
                TModel toBeRemoved;

                lock (liveLogsLock)
                {
                    toBeRemoved = liveLogs.ElementAt(liveLogs.Count - 1);
                    liveLogs.Remove(toBeRemoved);
                }

                Log.Info("Removed oldest log entry");
                LiveLogRemoved?.Invoke(this, new LiveLogEventArgs<TModel>(toBeRemoved));
            }
        }
    }

    /// <summary>
    /// Returns false with a null result when the DTO's server is unknown; otherwise converts it
    /// using the server's name.
    /// </summary>
    protected bool TryCreateLogModel(LogObjectDto logObjectDto, out LogModel result)
    {
        var serverInformation = serverInformationService.TryGetServerInformation(logObjectDto.ServerId);

        if (serverInformation == null)
        {
            result = null;
            return false;
        }

        result = DtoModelConverter.ConvertToLogModel(logObjectDto, serverInformation.Name);
        return true;
    }

    protected bool TryCreateEventAuditLogModel(LogObjectDto logObjectDto, out ILogModel result)
    {
        var serverInformation = serverInformationService.TryGetServerInformation(logObjectDto.ServerId);

        if (serverInformation == null)
        {
            result = null;
            return false;
        }

        result = DtoModelConverter.ConvertToEventAuditLogModel(logObjectDto, serverInformation.Name);
        return true;
    }

    protected abstract Task SearchFunctionAsync(DateTimeInterval searchInterval, IResults<List<TModel>> results, CancellationToken ct);

    private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
    {
        List<TModel> removedLogs;
        lock (liveLogsLock)
        {
            // The matching entries are gathered before removal so LiveLogRemoved can be raised for
            // each of them after the lock is released.
            removedLogs = liveLogs.Where(l => e.ServerIds.Contains(serverIdFunc.Invoke(l))).ToList();
            liveLogs.RemoveAll(l => e.ServerIds.Contains(serverIdFunc.Invoke(l)));
        }

        foreach (var removedLog in removedLogs)
        {
            LiveLogRemoved?.Invoke(this, new LiveLogEventArgs<TModel>(removedLog));
        }

        lock (searchLogsLock)
        {
            // Search entries are removed without per-entry events; the single SearchResultReset
            // that follows signals the change.
            searchLogs.RemoveAll(l => e.ServerIds.Contains(serverIdFunc.Invoke(l)));
        }

        SearchResultReset?.Invoke(this, EventArgs.Empty);
    }

    private int LiveLogsCount()
    {
        lock (liveLogsLock)
        {
            return liveLogs.Count;
        }
    }

    private void AddToSearchLogs(List<TModel> logObjects)
    {
        lock (searchLogsLock)
        {
            searchLogs.AddRange(logObjects);
        }

        // Only the new batch is passed to listeners, not the whole accumulated list.
        SearchResults?.Invoke(this, new SearchResultsEventArgs<TModel>(logObjects));
    }

    #endregion Methods
}
