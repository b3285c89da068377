/*
 * View model behind the event search side bar: it keeps the date range and search text, runs a
 * search against every known server, and streams hits into a concurrent result list. SearchAsync
 * replaces the cancellation source and runs SearchInternalAsync through the throttler. Each
 * partial result goes to a batch helper, which calls AddBatchAsync to turn DTOs into row models
 * and refresh the count text. The date setters clamp values to CalendarEndDate, and closing either
 * date popup repairs an inverted range. Cancel and Clear are also called by the owning tab when it
 * is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

using Client.Common;

using CA.Core.Remoting;

using WindowsClientApi.Common;
using WindowsClientApi.Video.EventSearch;

namespace Client.Recordings.EventSearch.Private
{
    internal class EventSearchSideBarViewModel : ViewModelBase, IEventSearchSideBarViewModel
    {
        private readonly Action<DateTime> goToPositionAction;
        private readonly IEventSearchFacade eventSearchFacade;
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Every search started by SearchAsync is run through this single instance.
        /// </summary>
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);
        /// <summary>
        /// Collects partial results from the remote callback; its BatchFunc is set in the
        /// constructor to AddBatchAsync.
        /// </summary>
        private readonly BatchHelper<EventSearchPartialResultDto> addBatcher = new BatchHelper<EventSearchPartialResultDto>();

        /// <summary>
        /// Source for the current search only. It is replaced on each new search and set to null by
        /// Cancel, so it is null when no search has been started since the last cancel.
        /// </summary>
        private CancellationTokenSource cts;

        public EventSearchSideBarViewModel(Action<DateTime> goToPositionAction, IEventSearchFacade eventSearchFacade, IServerInformationService serverInformationService)
        {
            this.goToPositionAction = goToPositionAction;
            this.eventSearchFacade = eventSearchFacade;
            this.serverInformationService = serverInformationService;
            // This must be set before any search starts, or partial results would have nowhere to
            // go.
            addBatcher.BatchFunc = AddBatchAsync;

            Results = new ConcurrentObservableCollection<EventSearchResultModel>();
            // The default range is the last 24 hours in local time; Search converts it to UTC.
            StartDateTime = DateTime.Now.AddDays(-1);
            EndDateTime = DateTime.Now;

            // Search reads both dates through .Value, so it relies on this check that both are
            // set.
            SearchCommand = new RelayCommand(Search, () => StartDateTime.HasValue && EndDateTime.HasValue);
            CancelCommand = new RelayCommand(() =>
            {
                Cancel();
                SelectedResult = null;
            }, () => IsSearching);

            GoToCommand = new RelayCommand(GoToResult);
        }

        public IConcurrentObservableCollection<EventSearchResultModel> Results { get; }

        public EventSearchResultModel SelectedResult
        {
            get => Get<EventSearchResultModel>();
            set => Set(value);
        }

        public string SearchText
        {
            get => Get<string>();
            set => Set(value);
        }

        public ICommand SearchCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand GoToCommand { get; }

        /// <summary>
        /// The format string depends on IsSearching, so both the IsSearching setter and
        /// AddBatchAsync raise a change for this property. With zero results it formats 0.
        /// </summary>
        public string ResultCountString => string.Format(CultureInfo.InvariantCulture, IsSearching ? Properties.Resources.EventSearch_SearchingResultCount : Properties.Resources.EventSearch_SearchResultCount, Results?.Count ?? 0);

        public bool IsSearching
        {
            get => Get<bool>();
            private set
            {
                Set(value);
                // Raised by hand because ResultCountString is computed and has no setter of its
                // own to notify.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));
            }
        }

        public DateTime? StartDateTime
        {
            get => Get<DateTime?>();
            set
            {
                // A null value compares as false here, so null is stored as is and only
                // later-than-allowed dates are clamped.
                if (value > CalendarEndDate)
                {
                    Set(CalendarEndDate);
                    return;
                }

                Set(value);
            }
        }

        public DateTime? EndDateTime
        {
            get => Get<DateTime?>();
            set
            {
                if (value > CalendarEndDate)
                {
                    Set(CalendarEndDate);
                    return;
                }

                Set(value);
            }
        }

        public DateTime CalendarEndDate
        {
            get
            {
                // The upper limit is one minute before the end of tomorrow: at any time today it
                // yields tomorrow at 23:59. The value is recomputed on each read, so the limit
                // moves forward as the clock passes midnight.
                return DateTime.Now.Date.AddDays(1).AddHours(23).AddMinutes(59);
            }
        }

        public bool IsShowingStartPopup
        {
            get => Get<bool>();
            set
            {
                // The range is checked only when the popup closes, so the user can pass through an
                // inverted range while editing.
                if (value == false)
                {
                    if (!StartDateTime.HasValue || !EndDateTime.HasValue)
                    {
                        // If either date is empty, Set is skipped and the property keeps its
                        // previous value.
                        return;
                    }

                    if (StartDateTime.Value > EndDateTime.Value)
                    {
                        // For example, start 10:00 on one day with end 09:00 the same day becomes
                        // end 10:00 the next day. The EndDateTime setter may still clamp this to
                        // CalendarEndDate.
                        EndDateTime = StartDateTime.Value.AddDays(1);
                    }
                }

                Set(value);
            }
        }

        public bool IsShowingEndPopup
        {
            get => Get<bool>();
            set
            {
                if (value == false)
                {
                    if (!StartDateTime.HasValue || !EndDateTime.HasValue)
                    {
                        return;
                    }

                    if (EndDateTime.Value < StartDateTime.Value)
                    {
                        // The mirror of the start popup rule: the start is moved to one day before
                        // the end.
                        StartDateTime = EndDateTime.Value.AddDays(-1);
                    }
                }

                Set(value);
            }
        }

        public void Clear()
        {
            // Cancel runs first, so a running search stops before the list is emptied and cannot
            // refill it.
            Cancel();
            Results.Clear();
            IsSearching = false;
        }

        public void Cancel()
        {
            Log.Info("ControlEvent - EventSearch cancelled");
            // Disposing and clearing the field makes later calls only log, because the
            // null-conditional calls then do nothing.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        public Task SearchAsync(EventSearchConfiguration configuration)
        {
            // Cancelling the previous token makes an earlier search stop at its next cancellation
            // check, so its results do not mix with the new ones.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            // The token is captured now so that the queued work keeps this search's token even
            // after cts is replaced or cleared.
            CancellationToken ct = cts.Token;

            return taskThrottler.Run(() => SearchInternalAsync(configuration, ct));
        }

        private void Search()
        {
            SelectedResult = null;
            // Local picker times are converted to UTC for the servers, and the selection is
            // cleared first because the list is about to be emptied.
            EventSearchConfiguration configuration = new EventSearchConfiguration(StartDateTime.Value.ToUniversalTime(), EndDateTime.Value.ToUniversalTime(), SearchText);
            Log.Info("ControlEvent - Event Search {0}", configuration);
            SearchAsync(configuration).FailOnFaulted();
        }

        private void GoToResult(object o)
        {
            // The command parameter, when it is a row model, takes priority; otherwise the
            // selected row is used, and with neither the command does nothing.
            EventSearchResultModel resultModel = o as EventSearchResultModel;
            if (resultModel == null)
            {
                resultModel = SelectedResult;
                if (resultModel == null)
                {
                    return;
                }
            }

            Log.Info("ControlEvent - Go to result");

            goToPositionAction.Invoke(resultModel.OccurrenceUtc);
        }

        private async Task SearchInternalAsync(EventSearchConfiguration configuration, CancellationToken ct)
        {
            try
            {
                // Checked before clearing so that a search cancelled while it waited in the
                // throttler leaves the current results untouched.
                ct.ThrowIfCancellationRequested();

                Results.Clear();
                IsSearching = true;

                // The callback only queues each DTO with the batcher; models are created later in
                // AddBatchAsync.
                var responses = new RemoteResults<EventSearchPartialResultDto>(dto =>
                {
                    addBatcher.AddRequest(dto);
                });

                // One criteria object is built for each known server, with the same range and
                // text, and the server id is cast to Guid for the DTO. With no servers the
                // sequence is empty.
                IEnumerable<EventSearchCriteriaDto> requests = serverInformationService.GetAllServerInformation().Select(s => new EventSearchCriteriaDto((Guid)s.ServerId, s.Name, configuration.Start, configuration.End, configuration.SearchText));

                await eventSearchFacade.SearchAsync(requests, responses, ct);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Failed to perform search: {0}", e);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Search cancelled");
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so the searching state and
                // count text always return to idle.
                IsSearching = false;
            }
        }

        /// <summary>
        /// Called by the batcher with a group of DTOs. It maps each one to a row model in arrival
        /// order, appends it, and then raises one count change for the whole batch rather than one
        /// per row.
        /// </summary>
        private Task AddBatchAsync(IReadOnlyList<EventSearchPartialResultDto> results)
        {
            foreach (EventSearchPartialResultDto dto in results)
            {
                EventSearchResultModel resultModel = new EventSearchResultModel(dto.OccurrenceUtc, dto.TransactionType, dto.TransactionId, dto.TransactionSalesperson, dto.TransactionSourceName, dto.ServerName);
                Results.Add(resultModel);
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ResultCountString)));

            // The work is synchronous, so an already completed task is returned to satisfy the
            // batcher's asynchronous signature.
            return Task.CompletedTask;
        }
    }
}
