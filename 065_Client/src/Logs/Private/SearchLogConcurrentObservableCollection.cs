/*
 * Holds one page of log search results from a single server, together with the paging state the UI
 * binds to. SearchAsync stores the query, gets a total count from the server and loads page 0.
 * LoadPageAsync and its previous and next helpers fetch other pages of that stored query. Each
 * public request cancels and replaces the shared CancellationTokenSource before queueing its work
 * on the throttler, so a newer request stops an older one. Assigning Page or NumberOfResults
 * rebuilds PageNumbers, a shortened list of page links, and asks WPF on the UI thread to requery
 * command states.
 */
namespace Client.Logs.Private;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;

using Client.Application.Settings;
using Client.Logs.Data;

using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.ServerManagement;

internal class SearchLogConcurrentObservableCollection : ConcurrentObservableCollection<LogModelBase>, ISearchLogConcurrentObservableCollection
{
    /// <summary>
    /// The four pages right next to the current one on each side are listed one by one. Pages
    /// further away are listed in larger steps by BuildAfterPages and BuildBeforePages.
    /// </summary>
    private const int NumberOfOneStepPages = 4;
    private const int NumberOfPartStepPages = 2;
    private readonly TaskThrottler throttler = new(1);
    private readonly IServerInformationService serverInformationService;
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly ILogFacade logFacade;
    private readonly IDispatcherService dispatcherService;

    private bool isLoading;
    private long numberOfResults;
    private int page;
    /// <summary>
    /// Shared by all requests. Each search, and each page load that passes its checks, cancels and
    /// replaces it, and Cancel sets it to null.
    /// </summary>
    private CancellationTokenSource cts;

    public SearchLogConcurrentObservableCollection(IServerInformationService serverInformationService,
                                                   IGeneralUserSettings generalUserSettings,
                                                   ILogFacade logFacade,
                                                   IDispatcherService dispatcherService)
    {
        this.serverInformationService = serverInformationService;
        this.generalUserSettings = generalUserSettings;
        this.logFacade = logFacade;
        this.dispatcherService = dispatcherService;
        this.PageNumbers = new ConcurrentObservableCollection<int>();
    }

    /// <summary>
    /// Raises its change event and rebuilds PageNumbers on every assignment, even with the same
    /// value, so NumberOfPages must already be right when Page is set.
    /// </summary>
    public int Page
    {
        get => this.page;
        set
        {
            this.page = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.Page)));
            this.BuildPages();
            this.dispatcherService.BeginDispatchOnUIThread(() => CommandManager.InvalidateRequerySuggested());
        }
    }

    public long NumberOfResults
    {
        get => this.numberOfResults;
        set
        {
            this.numberOfResults = value;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.NumberOfResults)));
            // For 250 results and a page size of 100 this gives 3 pages; 0 results give 0 pages,
            // which leaves PageNumbers empty.
            this.NumberOfPages = (int)Math.Ceiling(this.NumberOfResults / (double)this.generalUserSettings.LogPageSize);
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.NumberOfPages)));
            this.MoreThanOnePage = this.NumberOfPages > 1;
            this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.MoreThanOnePage)));
            this.BuildPages();
            this.dispatcherService.BeginDispatchOnUIThread(() => CommandManager.InvalidateRequerySuggested());
        }
    }

    public int NumberOfPages { get; private set; }

    public bool MoreThanOnePage { get; private set; }

    public IConcurrentObservableCollection<int> PageNumbers { get; }

    public DateTime Start { get; private set; }

    public DateTime End { get; private set; }

    public ServerId ServerId { get; private set; }

    public bool IsSearchAlarms { get; private set; }

    public bool IsSearchAudits { get; private set; }

    public bool IsSearchEvents { get; private set; }

    public string Filter { get; private set; }

    public bool IsLoading
    {
        get => this.isLoading;
        set
        {
            var changed = this.isLoading != value;

            this.isLoading = value;
            if (changed)
            {
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.IsLoading)));
            }
        }
    }

    /// <summary>
    /// Cancels and disposes any earlier request's source before making a new one, so a running
    /// search or page load is told to stop before this search is queued.
    /// </summary>
    public async Task SearchAsync(ServerId serverId, DateTime start, DateTime end, string filter, bool isSearchAlarms, bool isSearchAudits, bool isSearchEvents)
    {
        await (this.cts?.CancelAsync() ?? Task.CompletedTask);
        this.cts?.Dispose();
        this.cts = new CancellationTokenSource();
        var ct = this.cts.Token;

        await this.throttler.Run(() => this.SearchInternalAsync(serverId, start, end, filter, isSearchAlarms, isSearchAudits, isSearchEvents, ct), ct);
    }

    /// <summary>
    /// Ignores the request when there are no results, when the index is outside 0 to NumberOfPages
    /// - 1, or when it is the page already shown. With 3 pages and page 2 shown, LoadNextPageAsync
    /// asks for 3 and nothing happens.
    /// </summary>
    public async Task LoadPageAsync(int p)
    {
        if (this.NumberOfResults <= 0 || p < 0 || p >= this.NumberOfPages || p == this.Page)
        {
            return;
        }

        await (this.cts?.CancelAsync() ?? Task.CompletedTask);
        this.cts?.Dispose();
        this.cts = new CancellationTokenSource();
        var ct = this.cts.Token;

        await this.throttler.Run(() => this.LoadPageInternalAsync(p, ct), ct);
    }

    public Task LoadPreviousPageAsync()
    {
        return this.LoadPageAsync(this.Page - 1);
    }

    public Task LoadNextPageAsync()
    {
        return this.LoadPageAsync(this.Page + 1);
    }

    public void Cancel()
    {
        this.cts?.Cancel();
        this.cts?.Dispose();
        this.cts = null;
    }

    /// <summary>
    /// Resets results and paging before querying, setting NumberOfResults to 0 before Page so the
    /// page list is rebuilt empty. It then asks for the total count and returns with nothing loaded
    /// when that count is 0 or less; otherwise it fetches page 0. Cancellation is swallowed, other
    /// non-fatal errors are logged, and IsLoading is cleared in every case.
    /// </summary>
    private async Task SearchInternalAsync(ServerId serverId, DateTime start, DateTime end, string filter, bool isSearchAlarms, bool isSearchAudits, bool isSearchEvents, CancellationToken ct)
    {
        try
        {
            this.IsLoading = true;
            this.Clear();

            this.PageNumbers.Clear();
            this.ServerId = serverId;
            this.NumberOfResults = 0;
            this.Page = 0;
            this.Start = start;
            // An end time later than the current UTC time is cut back to it, so a range ending an
            // hour ahead stops at now.
            this.End = end > DateTime.UtcNow ? DateTime.UtcNow : end;
            this.Filter = filter;

            this.IsSearchAlarms = isSearchAlarms;
            this.IsSearchAudits = isSearchAudits;
            this.IsSearchEvents = isSearchEvents;

            var totalCount = await this.GetLogCountAsync(ct);
            if (totalCount <= 0)
            {
                return;
            }

            var logModels = await this.RequestPageAsync(ct);

            // Set only after the first page arrives, so the page links and the first rows appear
            // together.
            this.NumberOfResults = totalCount;
            this.AddRange(logModels);
        }
        catch (OperationCanceledException)
        {
            // no logging, user action
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Info("Log search failed, start: {0} end: {1} {2}", this.Start, this.End, e);
        }
        finally
        {
            this.IsLoading = false;
        }
    }

    private async Task LoadPageInternalAsync(int p, CancellationToken ct)
    {
        try
        {
            this.IsLoading = true;
            this.Clear();

            // Set before the request because RequestPageAsync reads Page. If the request fails,
            // the list stays empty while Page already shows the new number.
            this.Page = p;
            var logModels = await this.RequestPageAsync(ct);

            this.AddRange(logModels);
        }
        catch (OperationCanceledException)
        {
            // no logging, user action
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Info("Log load page failed, start: {0} end: {1} page: {2} {3}", this.Start, this.End, this.Page, e);
        }
        finally
        {
            this.IsLoading = false;
        }
    }

    /// <summary>
    /// Sends the stored query, with the current page index and LogPageSize, to the one selected
    /// server. Entries the converter rejects are dropped, so a page can hold fewer items than the
    /// page size.
    /// </summary>
    private async Task<IReadOnlyList<LogModelBase>> RequestPageAsync(CancellationToken ct)
    {
        var logDtos = await this.logFacade.SearchLogsFromServerAsync(
            new List<ServerIdDto> { new((Guid)this.ServerId) },
            this.Start,
            this.End,
            this.Filter,
            this.IsSearchAlarms,
            this.IsSearchAudits,
            this.IsSearchEvents,
            this.Page,
            this.generalUserSettings.LogPageSize,
            ct);

        var models = new List<LogModelBase>();
        foreach (var logDto in logDtos)
        {
            ct.ThrowIfCancellationRequested();
            var model = LogConverter.Convert(logDto);
            if (model != null)
            {
                model.ServerName = this.serverInformationService.TryGetServerInformation(model.ServerId)?.Name ?? string.Empty;
                models.Add(model);
            }
        }

        return models;
    }

    /// <summary>
    /// Sums the counts returned for the server list, which holds only the selected server; an empty
    /// result gives 0.
    /// </summary>
    private async Task<long> GetLogCountAsync(CancellationToken ct)
    {
        var counts = await this.logFacade.GetCountOfLogsFromServerAsync(
            new List<ServerIdDto>
            {
                new((Guid)this.ServerId)
            },
            this.Start,
            this.End,
            this.Filter,
            this.IsSearchAlarms,
            this.IsSearchAudits,
            this.IsSearchEvents,
            ct);

        return counts.Sum();
    }

    /// <summary>
    /// Produces an ascending list of page indexes that always holds the current, first and last
    /// pages, with near neighbours listed densely and distant pages sampled. The list is left empty
    /// when there are no pages.
    /// </summary>
    private void BuildPages()
    {
        this.PageNumbers.Clear();
        if (this.NumberOfPages <= 0)
        {
            return;
        }

        var newPageNumbers = new List<int>();

        if (this.Page > 0)
        {
            // add pages before
            newPageNumbers.AddRange(BuildBeforePages(this.Page));
        }

        newPageNumbers.Add(this.Page);

        if (this.Page < this.NumberOfPages - 1)
        {
            // add pages after
            newPageNumbers.AddRange(BuildAfterPages(this.NumberOfPages, this.Page));
        }

        // Sorting is needed because the pages before the current one come back in descending
        // order.
        this.PageNumbers.AddRange(newPageNumbers.OrderBy(i => i));
    }

    /// <summary>
    /// Lists the pages after the current one. With 20 pages and page 0 shown, lastAfter is 5 and
    /// step is ceil(15 / 3) = 5, so the first loop gives 1 to 4, the second gives 10 and 15, and
    /// then 19 is added.
    /// </summary>
    private static IEnumerable<int> BuildAfterPages(int numberOfPages, int page)
    {
        var lastAfter = Math.Min(page + NumberOfOneStepPages + 1, numberOfPages - 1);
        var step = Math.Max((int)Math.Ceiling((numberOfPages - lastAfter) / 3.0), 1);

        var output = new List<int>();
        for (var i = page + 1; i < lastAfter; i++)
        {
            output.Add(i);
        }

        for (var i = lastAfter + step; i < numberOfPages - 1; i += step)
        {
            output.Add(i);
        }

        output.Add(numberOfPages - 1);

        return output;
    }

    /// <summary>
    /// Counterpart of BuildAfterPages for earlier pages, returned in descending order. With page 19
    /// shown, firstBefore is 14 and step is ceil(15 / 3) = 5, giving 18 down to 15, then 9 and 4,
    /// then 0.
    /// </summary>
    private static IEnumerable<int> BuildBeforePages(int page)
    {
        var firstBefore = Math.Max(page - NumberOfOneStepPages - 1, 0);
        var step = Math.Max((int)Math.Ceiling((page - NumberOfOneStepPages) / 3.0), 1);

        var output = new List<int>();
        for (var i = page - 1; i > firstBefore; i--)
        {
            output.Add(i);
        }

        for (var i = firstBefore - step; i > 0; i -= step)
        {
            output.Add(i);
        }

        output.Add(0);

        return output;
    }
}
