/*
 * Runs a frame-by-frame motion search over one camera's recorded events and reports combined
 * progress and results. SearchAsync loads the camera's recordings and events for the configured
 * range in parallel and pairs each event with the best recording quality covering it. It then runs
 * one searcher session per event, several at a time. Each session reports progress as time spans,
 * which are summed against the total duration of all events to give Progress as a fraction.
 * Session results are re-raised as this plugin's ResultAdded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Common.Snapshots;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Common;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.VideoSourceHandling;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.VideoSourceHandling.Events;

namespace Client.Recordings.SmartSearch.Private.FrameByFrame
{
    internal class FrameSmartSearchPlugin : ISmartSearchPlugin
    {
        private readonly Func<IMotionSearcherSession> searcherProvider;
        private readonly IRecordedEventFacade recordedEventFacade;
        private readonly IRecordedMediaFacade recordedMediaFacade;
        private readonly IEventTypeCacheService eventTypeCacheService;
        /// <summary>
        /// Total and processed event duration in ticks, reset per search and updated by the
        /// progress handler of every running session.
        /// </summary>
        private long totalTicks;
        private long finishedTicks;

        public FrameSmartSearchPlugin(Func<IMotionSearcherSession> searcherProvider, IRecordedEventFacade recordedEventFacade, IRecordedMediaFacade recordedMediaFacade, IEventTypeCacheService eventTypeCacheService)
        {
            this.searcherProvider = searcherProvider;
            this.recordedEventFacade = recordedEventFacade;
            this.recordedMediaFacade = recordedMediaFacade;
            this.eventTypeCacheService = eventTypeCacheService;
        }

        public event EventHandler ProgressChanged;

        public event EventHandler<EventArgs<SmartSearchResultModel>> ResultAdded;

        public double Progress { get; private set; }

        public double ProgressWeight => 10;

        public bool IsActive { get; private set; }

        public async Task SearchAsync(SmartSearchConfiguration configuration, CancellationToken ct)
        {
            IsActive = true;
            Progress = 0;

            try
            {
                var eventsToSearch = await GetEventsToSearchAsync(configuration, ct);

                if (eventsToSearch.Any())
                {
                    finishedTicks = 0;
                    // Example: events of 30 s and 90 s give 120 s in total; once sessions have
                    // reported 60 s between them, Progress is 0.5.
                    totalTicks = eventsToSearch.Sum(t => (t.Item1.EndInPage - t.Item1.StartInPage).Ticks);

                    // ProcessorCount minus one, but never below 1; for example, 8 processors give
                    // 7.
                    var concurrent = Math.Max(1, Environment.ProcessorCount - 1);
                    await Sequence.ForeachAsync(eventsToSearch, concurrent, t => SearchRecordingAsync(t, configuration, ct), ct);
                }
                else
                {
                    // With no events nothing runs, so IsActive is cleared here.
                    IsActive = false;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A non-fatal error is logged and ends the search as inactive rather than
                // propagating.
                Log.Warn(e);
                IsActive = false;
            }
        }

        private async Task<IReadOnlyList<Tuple<EventModel, QualityLevel>>> GetEventsToSearchAsync(SmartSearchConfiguration configuration, CancellationToken ct)
        {
            // One timestamp is shared by both queries, so recordings and events are read as of the
            // same moment.
            var timeOfSearch = DateTime.UtcNow;

            List<Task> tasks = new List<Task>
            {
                GetRecordingModelsAsync(configuration, timeOfSearch, ct),
                GetEventModelsAsync(configuration, timeOfSearch, ct)
            };

            // Both loaders catch cancellation and non-fatal errors themselves and return empty
            // lists.
            await Task.WhenAll(tasks);

            ct.ThrowIfCancellationRequested();

            // Both tasks have already completed; awaiting them again only reads their typed
            // results.
            var recordings = await (Task<IReadOnlyList<RecordingModel>>)tasks[0];
            var events = await (Task<IReadOnlyList<EventModel>>)tasks[1];

            var list = new List<Tuple<EventModel, QualityLevel>>();

            foreach (var e in events)
            {
                ct.ThrowIfCancellationRequested();

                // Takes the recording with the highest QualityLevel among those
                // GetRecordingsForEvent returns for this event and range. Events without any
                // recording are left out of the search.
                var main = recordings.GetRecordingsForEvent(e, configuration.Start, configuration.End)
                    .OrderByDescending(r => r.QualityLevel)
                    .FirstOrDefault();

                if (main != null)
                {
                    list.Add(new Tuple<EventModel, QualityLevel>(e, main.QualityLevel));
                }
            }

            return list;
        }

        private async Task SearchRecordingAsync(Tuple<EventModel, QualityLevel> tuple, SmartSearchConfiguration configuration, CancellationToken ct)
        {
            // Each event gets a fresh session from the factory, so concurrent events share no
            // session state.
            var session = searcherProvider();
            try
            {
                ct.ThrowIfCancellationRequested();

                session.ProgressChanged += SessionOnProgressChanged;
                session.ResultAdded += SessionOnResultAdded;
                    
                // The session's ProgressChanged and ResultAdded are routed to this plugin's
                // handlers for the duration of this call.
                await session.SearchAsync(tuple.Item1, tuple.Item2, configuration, ct);
            }
            catch (OperationCanceledException)
            {
                // do nothing
            }
            finally
            {
                // Handlers are removed even after cancellation or failure, so a finished session
                // no longer reaches this plugin. A cancelled event ends quietly, while other
                // exceptions still leave this method.
                session.ProgressChanged -= SessionOnProgressChanged;
                session.ResultAdded -= SessionOnResultAdded;
            }
        }

        private void SessionOnResultAdded(object sender, EventArgs<SmartSearchResultModel> e)
        {
            ResultAdded?.Invoke(this, e);
        }

        private void SessionOnProgressChanged(object sender, EventArgs<TimeSpan> e)
        {
            // Each report adds the span the session just processed to the running total.
            finishedTicks += e.Data.Ticks;
            Progress = (double)finishedTicks / totalTicks;

            ProgressChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private async Task<IReadOnlyList<RecordingModel>> GetRecordingModelsAsync(SmartSearchConfiguration configuration, DateTime timeOfSearch, CancellationToken ct)
        {
            // The camera must have both ServerId and Id set; a missing value throws here, before
            // the try block.
            var cameraIds = new List<IdDto> { new IdDto((Guid)configuration.Camera.ServerId!, configuration.Camera.Id!.Value) };

            try
            {
                var mediaDtos = await recordedMediaFacade.GetRecordedMediaAsync(cameraIds, configuration.Start, configuration.End, timeOfSearch, true, ct);
                return TimelineConverter.ToRecordingModels(configuration.Camera, mediaDtos, configuration.Start, configuration.End);
            }
            catch (OperationCanceledException) { }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }

            // Reached after cancellation or a logged error; an empty list means that no event gets
            // paired.
            return new List<RecordingModel>();
        }

        private async Task<IReadOnlyList<EventModel>> GetEventModelsAsync(SmartSearchConfiguration configuration, DateTime timeOfSearch, CancellationToken ct)
        {
            var cameraIds = new List<IdDto> { new IdDto((Guid)configuration.Camera.ServerId!, configuration.Camera.Id!.Value) };

            try
            {
                // The event-type cache for the camera's server is refreshed first, because
                // ToEventModels below reads EventTypes from it.
                await eventTypeCacheService.RefreshAsync(new[] { configuration.Camera.ServerId }, ct);

                var events = await recordedEventFacade.GetRecordedEventsAsync(cameraIds, configuration.Start, configuration.End, timeOfSearch, ct);
                // Every returned event must be a RecordedDurationEventDto, since Cast throws on
                // any other element type.
                return eventTypeCacheService.EventTypes.ToEventModels(configuration.Camera, events.Cast<RecordedDurationEventDto>().ToList(), configuration.Start, configuration.End);
            }
            catch (OperationCanceledException) { }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }

            return new List<EventModel>();
        }
    }
}
