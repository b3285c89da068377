/*
 * Runs a frame-by-frame motion search over one camera's recorded events and exposes it through
 * ISmartSearchPlugin. SearchAsync first loads the camera's recordings and event blocks for the
 * configured range concurrently. It keeps each event that has a matching recording, together with
 * the largest quality level among those recordings. It then runs one IMotionSearcherSession per
 * event, handing Sequence.ForeachAsync a count of processors minus one. Sessions report sampled
 * time, which is summed against the total event duration to give Progress, and their results are
 * raised again as this plugin's ResultAdded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.UI.Controls.TimeLine;
using CA.Core.Remoting;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;

namespace Client.SmartSearch.Private.FrameByFrame
{
    internal class FrameSmartSearchPlugin : ISmartSearchPlugin
    {
        private readonly Func<IMotionSearcherSession> searcherProvider;
        private readonly IRecordingFacade recordingFacade;

        public event EventHandler ProgressChanged;
        public event EventHandler<Telvonex.Core.Threading.EventArgs<SmartSearchResultModel>> ResultAdded;

        /// <summary>
        /// Sum of the durations, in ticks, of all events being searched; this is the denominator
        /// for Progress.
        /// </summary>
        private long totalTicks;
        /// <summary>
        /// Running sum of the TimeSpans that sessions report; it is reset only when a search has
        /// events.
        /// </summary>
        private long finishedTicks;

        public double Progress { get; private set; }

        public double ProgressWeight => 10;

        public bool IsActive { get; private set; }

        public FrameSmartSearchPlugin(
            Func<IMotionSearcherSession> searcherProvider, 
            IRecordingFacade recordingFacade)
        {
            this.searcherProvider = searcherProvider;
            this.recordingFacade = recordingFacade;
        }

        public async Task SearchAsync(SmartSearchConfiguration configuration, CancellationToken ct)
        {
            // IsActive is set false below only when no events are found or a non-fatal exception
            // is caught.
            IsActive = true;
            Progress = 0;

            try
            {
                var events = await GetEventsToSearchAsync(configuration, ct);
                if (!events.Any())
                {
                    IsActive = false;
                    return;
                }

                finishedTicks = 0;
                // Example: events of 30 s and 10 s give 40 s in ticks, so after ten 1 s progress
                // reports Progress is 0.25.
                totalTicks = events.Sum(t => (t.Item1.EndInPage - t.Item1.StartInPage).Ticks);

                // Leaves one processor free but never drops below 1: a single-core machine gets 1,
                // eight cores get 7.
                var processorCount = Math.Max(1, Environment.ProcessorCount - 1);
                await Sequence.ForeachAsync(events, processorCount, t => this.SearchRecordingAsync(t, configuration, ct), ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                IsActive = false;
            }
        }

        private async Task<IReadOnlyList<Tuple<EventModel, QualityLevel>>> GetEventsToSearchAsync(
            SmartSearchConfiguration configuration,
            CancellationToken ct)
        {
            // Both requests start while the list is built, so recordings and event blocks are
            // fetched concurrently. The casts below rely on this order: recordings at index 0,
            // events at 1.
            var tasks = new List<Task>
            {
                this.GetRecordingModelsAsync(configuration, ct),
                this.GetEventModelsAsync(configuration, ct)
            };
            await Task.WhenAll(tasks);
            // Both fetch methods swallow cancellation and return partial lists, so this check is
            // what stops the search once ct is canceled.
            ct.ThrowIfCancellationRequested();

            var recordings = await (Task<IReadOnlyList<RecordingModel>>)tasks[0];
            var events = await (Task<IReadOnlyList<EventModel>>)tasks[1];
            var eventsWithQualityLevel = new List<Tuple<EventModel, QualityLevel>>();

            foreach (EventModel e in events)
            {
                ct.ThrowIfCancellationRequested();
                IReadOnlyList<RecordingModel> recModelsForEvent = recordings.GetRecordingsForEvent(e, configuration.Start, configuration.End);
                // Picks the recording with the largest QualityLevel value. When no recording is
                // returned for the event, best is null and the event is left out, so it adds
                // nothing to totalTicks.
                RecordingModel best = recModelsForEvent.OrderByDescending(r => r.QualityLevel).FirstOrDefault();
                if (best != null)
                {
                    eventsWithQualityLevel.Add(new Tuple<EventModel, QualityLevel>(e, best.QualityLevel));
                }
            }

            return eventsWithQualityLevel;
        }

        private async Task SearchRecordingAsync(Tuple<EventModel, QualityLevel> tuple, SmartSearchConfiguration configuration, CancellationToken ct)
        {
            // Each event gets its own session from the provider, and this plugin is subscribed to
            // it only for the duration of this call.
            IMotionSearcherSession session = this.searcherProvider();

            try
            {
                ct.ThrowIfCancellationRequested();
                session.ProgressChanged += this.SessionOnProgressChanged;
                session.ResultAdded += this.SessionOnResultAdded;

                await session.SearchAsync(tuple.Item1, tuple.Item2, configuration, ct);
            }
            catch (OperationCanceledException)
            {
                // Swallow - intentionally - if got canceled via ct.
            }
            finally
            {
                // Runs on every exit path, including exceptions other than cancellation, which
                // still propagate after the handlers are detached.
                session.ProgressChanged -= this.SessionOnProgressChanged;
                session.ResultAdded -= this.SessionOnResultAdded;
            }
        }

        private void SessionOnResultAdded(object sender, Telvonex.Core.Threading.EventArgs<SmartSearchResultModel> e)
        {
            ResultAdded?.Invoke(this, e);
        }

        private void SessionOnProgressChanged(object sender, Telvonex.Core.Threading.EventArgs<TimeSpan> e)
        {
            finishedTicks += e.Data.Ticks;
            // Gives the fraction of total event time sampled so far. The event carries no data, so
            // listeners read Progress.
            Progress = finishedTicks / (double)totalTicks;
            ProgressChanged?.Invoke(this, System.EventArgs.Empty);
        }

        private async Task<IReadOnlyList<RecordingModel>> GetRecordingModelsAsync(
            SmartSearchConfiguration configuration,
            CancellationToken ct)
        {
            var recordingModels = new List<RecordingModel>();
            // The callback converts each delivered DTO on its own with the configured camera,
            // start and end, and appends the result while holding a lock on the list.
            var results = new RemoteResults<RecordedMediaDto>(dto =>
            {
                lock (recordingModels)
                {
                    recordingModels.AddRange(
                        TimelineConverter.ToRecordingModels(
                            configuration.Camera, new List<RecordedMediaDto> { dto }, 
                            configuration.Start, configuration.End));
                }
            });

            // Only the configured camera is searched. ServerId and Id must have values, because
            // reading Value on an empty nullable throws here, before the try.
            var cameras = new List<WindowsClientApi.Common.IdDto>
                {
                    new WindowsClientApi.Common.IdDto(configuration.Camera.ServerId.Value, configuration.Camera.Id.Value)
                };

            try
            {
                await this.recordingFacade.SearchRecordedMediaAsync(
                    cameras,
                    configuration.Start,
                    configuration.End,
                    true,
                    results,
                    ct);
            }
            catch (OperationCanceledException)
            {
                // Swallow - intentionally - if got canceled via ct.
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }

            // After cancellation or a logged failure, this returns whatever arrived before the
            // interruption instead of throwing.
            return recordingModels;
        }

        private async Task<IReadOnlyList<EventModel>> GetEventModelsAsync(
            SmartSearchConfiguration configuration, 
            CancellationToken ct)
        {
            var eventModels = new List<EventModel>();
            var results = new RemoteResults<EventBlockDto>(dto =>
            {
                lock (eventModels)
                {
                    eventModels.AddRange(
                        TimelineConverter.ToEventModels(
                            configuration.Camera,
                            new List<EventBlockDto> { dto },
                            configuration.Start,
                            configuration.End));
                }
            });

            // Uses the same single-camera list as the recording search, and both ids again must
            // have values.
            var cameras = new List<WindowsClientApi.Common.IdDto>
                {
                    new WindowsClientApi.Common.IdDto(configuration.Camera.ServerId.Value, configuration.Camera.Id.Value)
                };

            try
            {
                await this.recordingFacade.SearchEventBlocksAsync(
                    cameras,
                    configuration.Start,
                    configuration.End,
                    results,
                    ct);
            }
            catch (OperationCanceledException)
            {
                // Swallow - intentionally - if got canceled via ct.
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }

            return eventModels;
        }
    }
}
