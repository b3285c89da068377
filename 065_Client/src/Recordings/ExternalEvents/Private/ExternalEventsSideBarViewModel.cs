/*
 * Searches external events on every known server and fills a result list for the side bar. Search
 * or SearchAsync replaces the cancellation source, then a single-slot throttler runs
 * SearchInternalAsync. That method sends one criteria per server to the facade and streams each
 * hit into a batcher, whose callback AddBatchAsync turns hits into models. IsSearching brackets
 * each run and refreshes the result count text, and GoToCommand passes the selected hit's time to
 * the navigation callback.
 */
namespace Client.Recordings.ExternalEvents.Private
{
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

	using CA.Core.Remoting;

	using Client.Common;
	using Client.Properties;

	using WindowsClientApi.Video.ExternalData;

	internal class ExternalEventsSideBarViewModel : ViewModelBase, IExternalEventsSideBarViewModel
	{
		private readonly Action<DateTime> goToPositionAction;
		private readonly IExternalEventFacade externalEventFacade;
		private readonly IServerInformationService serverInformationService;

		/// <summary>
		/// With concurrency one, a new search cannot run alongside an earlier one, so two runs
		/// never clear and fill Results at the same time.
		/// </summary>
		private readonly TaskThrottler taskThrottler = new TaskThrottler(maxConcurrency: 1);
		/// <summary>
		/// Each streamed result is handed to this batcher, which calls AddBatchAsync with groups of
		/// them. BatchAllRemainingAsync flushes the rest at the end of a search.
		/// </summary>
		private readonly BatchHelper<ExternalEventSearchResultDto> addBatcher = new BatchHelper<ExternalEventSearchResultDto>();

		/// <summary>
		/// Belongs to the latest search only. SearchAsync replaces it and Cancel sets it to null,
		/// so cancelling affects just the run started last.
		/// </summary>
		private CancellationTokenSource cts;

		public ExternalEventsSideBarViewModel(
			Action<DateTime> goToPositionAction, 
			IExternalEventFacade externalEventFacade, 
			IServerInformationService serverInformationService)
		{
			this.goToPositionAction = goToPositionAction;
			this.externalEventFacade = externalEventFacade;
			this.serverInformationService = serverInformationService;

			this.addBatcher.BatchFunc = this.AddBatchAsync;

			this.Results = new ExternalEventsResultList();

			// The default range is the last 24 hours, ending now.
			this.StartDateTime = DateTime.Now.AddDays(-1);
			this.EndDateTime = DateTime.Now;
			
			// The can-execute callback always returns true, so searching is never disabled.
			this.SearchCommand = new RelayCommand(
				this.Search, 
				() =>
				{
					_ = this.StartDateTime;
					_ = this.EndDateTime;
					return true;
				});
			this.CancelCommand = new RelayCommand(
				() =>
				{
					this.Cancel();
					this.SelectedResult = null;
				},
				() => this.IsSearching);
			this.GoToCommand = new RelayCommand(this.GoToSelectedResult);
		}

		public ExternalEventsResultList Results { get; set; }

		public ExternalEventResultModel SelectedResult
		{
			get => this.Get<ExternalEventResultModel>();
			set => this.Set(value);
		}

		public string SearchText
		{
			get => this.Get<string>();
			set => this.Set(value);
		}

		public ICommand SearchCommand { get; }

		public ICommand CancelCommand { get; }

		public ICommand GoToCommand { get; }


		public string ResultCountString =>
				string.Format(
					CultureInfo.InvariantCulture,
					this.IsSearching ? Resources.ExternalEvents_SearchingResultCount : Resources.ExternalEvents_SearchResultCount,
					this.Results?.Count ?? 0);

		public bool IsSearching
		{ 
			get => this.Get<bool>();
			private set
			{
				this.Set(value);
				this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ResultCountString)));
			}
		}

		public DateTime StartDateTime
		{
			get => this.Get<DateTime>();
			// Values past CalendarEndDate are clamped to it.
			set => this.Set(value > this.CalendarEndDate ? this.CalendarEndDate : value);
		}

		public DateTime EndDateTime
		{
			get => this.Get<DateTime>();
			set => this.Set(value > this.CalendarEndDate ? this.CalendarEndDate : value);
		}

		/// <summary>
		/// This is recomputed on every read. For today's date D it is D plus one day plus 23 h 59
		/// min, which is 23:59 on the following day.
		/// </summary>
		public DateTime CalendarEndDate => DateTime.Now.Date.AddDays(1).AddHours(23).AddMinutes(59);

		public bool IsShowingStartPopup
		{
			get => this.Get<bool>();
			set
			{
				if (!value)
				{
					// When the start popup closes with start after end, the end moves to one day
					// after the start. For example, start 12:00 with end 08:00 the same day gives
					// an end of 12:00 the next day, which is then clamped to CalendarEndDate.
					if (this.StartDateTime > this.EndDateTime)
					{
						this.EndDateTime = this.StartDateTime.AddDays(1);
					}
				}
				else
				{
					// Opening the popup refreshes CalendarEndDate, so the calendar's limit follows
					// the current day.
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.CalendarEndDate)));
				}

				this.Set(value);
			}
		}

		public bool IsShowingEndPopup
		{
			get => this.Get<bool>();
			set
			{
				if (!value)
				{
					if (this.EndDateTime < this.StartDateTime)
					{
						// This mirrors the start popup: an end before the start moves the start to
						// one day earlier than the end.
						this.StartDateTime = this.EndDateTime.AddDays(-1);
					}
				}
				else
				{
					this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.CalendarEndDate)));
				}

				this.Set(value);
			}
		}

		public void Clear()
		{
			this.Cancel();
			this.ClearSearchResults();
			// This is set at once, because a cancelled run may still be finishing when Clear
			// returns.
			this.IsSearching = false;
		}

		public Task SearchAsync(ExternalEventsConfiguration configuration)
		{
			// The previous search is cancelled before the new one queues, so it stops and frees
			// the throttler slot.
			this.cts?.Cancel();
			this.cts?.Dispose();
			this.cts = new CancellationTokenSource();
			var ct = this.cts.Token;

			return this.taskThrottler.Run(() => this.SearchInternalAsync(configuration, ct));
		}

		private void Cancel()
		{
			Log.Info("ControlEvent - Search cancelled");
			this.cts?.Cancel();
			this.cts?.Dispose();
			this.cts = null;
		}

		private void Search()
		{
			this.SelectedResult = null;
			// The picked local times are converted to UTC for the query.
			var configuration = new ExternalEventsConfiguration(this.StartDateTime.ToUniversalTime(), this.EndDateTime.ToUniversalTime(), this.SearchText);

			Log.Info("ControlEvent - Event Search {0}", configuration);
			this.SearchAsync(configuration).FailOnFaulted();
		}

		private void GoToSelectedResult()
		{
			if (this.SelectedResult == null)
			{
				return;
			}

			Log.Info("ControlEvent - Go to result");
			this.goToPositionAction(this.SelectedResult.OccurrenceTimeUtc);
		}

		private async Task SearchInternalAsync(ExternalEventsConfiguration configuration, CancellationToken ct)
		{
			try
			{
				// A search cancelled while waiting in the throttler exits here, before it clears
				// the results of a newer search.
				ct.ThrowIfCancellationRequested();
				this.ClearSearchResults();
				this.IsSearching = true;

				var batchingResults = new RemoteResults<ExternalEventSearchResultDto>(dto =>
				{
					// ReSharper disable once AccessToDisposedClosure Already protected by throttle
					this.addBatcher.AddRequest(dto);
				});

				// There is one criteria per known server, each with the same range and text.
				var criterias = this.serverInformationService.GetAllServerInformation().Select(
					s => new ExternalEventSearchCriteriaDto(
						s.ServerId,
						s.Name,
						configuration.Start,
						configuration.End,
						configuration.SearchText));

				await this.externalEventFacade.SearchExternalEventsAsync(criterias.ToList(), batchingResults, ct);
				// Hits still held by the batcher are flushed so the last partial group is added.
				await this.addBatcher.BatchAllRemainingAsync();
			}
			catch (CommunicationException ex)
			{
				// Communication failures and cancellation are only logged, so the task that Search
				// watches completes normally. Any other exception propagates.
				Log.Warn("Failed to perform search: {0}", ex);
			}
			catch (OperationCanceledException)
			{
				Log.Debug("Search cancelled");
			}
			finally
			{
				this.IsSearching = false;
			}
		}

		private void ClearSearchResults()
		{
			// Pending batches are cancelled before the list is cleared, so hits from an earlier
			// search are not appended afterwards.
			this.addBatcher.Cancel();
			this.Results.Clear();
		}

		private Task AddBatchAsync(IReadOnlyList<ExternalEventSearchResultDto> results)
		{
			foreach (var result in results)
			{
				var serverInformation = this.serverInformationService.TryGetServerInformation(result.ServerId);
				// Hits from a server that is no longer known are dropped.
				if (serverInformation != null)
				{
					var model = new ExternalEventResultModel(
						result.ExternalEventType, 
						result.OccurrenceTimeUtc, 
						result.SourceName, 
						serverInformation.Name,
						result.Data);

					this.Results.Add(model);
				}
			}

			// The count text is refreshed once per batch, not once per item.
			this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ResultCountString)));
			return Task.CompletedTask;
		}
	}
}
