/*
 * Passes media frames to an output unchanged while recording, per major format, when each frame
 * arrived, and periodically raises DiagnosticUpdate with recent frame rates and the latest media
 * type details. Write first records the frame in the nested DiagnosticDataManager; once
 * UpdateInterval has passed since the last update it builds a DiagnosticInfo and raises the event
 * synchronously, and only then does it forward the frame. Confidential frames are also inspected
 * through the media type service, so reports carry their latest video, audio and application data
 * information. Output must be set once before Start, which creates a fresh data manager and resets
 * the update clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming;
using CA.Core.Time;
using JetBrains.Annotations;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// A diagnostic filter monitors performance in real time.
    /// </summary>
    public class DiagnosticFilter : IWriteFilter<MediaFrame>
    {
        private readonly ITimeSource timeSource;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        /// <summary>
        /// Recreated on every Start, so counts never carry over from an earlier run; Start must
        /// come before the first Write.
        /// </summary>
        private DiagnosticDataManager diagnosticDataManager;
        /// <summary>
        /// Time of the last DiagnosticUpdate, or of Start before the first one.
        /// </summary>
        private DateTime previousDiagnosticUpdateTime;
        private IWriteFilter<MediaFrame> output;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticFilter" /> class.
        /// </summary>
        /// <param name="timeSource">System time source.</param>
        /// <param name="telvonexMediaTypeService">Telvonex media type service.</param>
        public DiagnosticFilter(ITimeSource timeSource, ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.timeSource = timeSource;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        /// <summary>
        /// Invoked when diagnostics update is to be made available.
        /// </summary>
        public event EventHandler<DiagnosticEventArgs> DiagnosticUpdate;

        /// <summary>
        /// Gets / sets the output filter where media items should be sent.
        /// </summary>
        public IWriteFilter<MediaFrame> Output
        {
            get => output;
            set
            {
                // The output can be set only once; setting it again throws.
                if (output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                output = value;
            }
        }

        /// <summary>
        /// Gets or sets the update interval of the <see cref="DiagnosticUpdate" /> event.
        /// </summary>
        public TimeSpan UpdateInterval { get; set; } = TimeSpan.FromMinutes(1);

        /// <inheritdoc />
        public void Start()
        {
            if (Output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            // The manager copies UpdateInterval as its rate window, so changing UpdateInterval
            // after Start changes how often the event fires but not the window rates are computed
            // over until the next Start.
            diagnosticDataManager = new DiagnosticDataManager(UpdateInterval);
            // The first update therefore comes no sooner than one interval after Start.
            previousDiagnosticUpdateTime = timeSource.UtcNow;

            Output.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            Output.Stop();
        }

        /// <summary>
        /// Calculate media item. The media frame is sent unmodified to the Output filter.
        /// </summary>
        /// <param name="mediaItem">Media items for which performance data will be calculated.</param>
        public void Write(MediaFrame mediaItem)
        {
            // Diagnostics come before forwarding, so a DiagnosticUpdate handler runs on the
            // writer's thread and delays this frame, and an exception from it keeps the frame from
            // being forwarded.
            UpdateDiagnostics(mediaItem);
            Output.Write(mediaItem);
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo("DiagnosticFilter",
                GetHashCode(),
                Output.GetFilterInfo());
        }

        private void UpdateDiagnostics(MediaFrame mediaFrame)
        {
            // Only Confidential frames update the media type details; all three values are
            // replaced together, with null wherever the service finds none.
            if (mediaFrame.MajorFormat == MajorFormat.Confidential)
            {
                var mediaTypes = telvonexMediaTypeService.GetMediaTypes(mediaFrame);
                diagnosticDataManager.AddMediaTypeInformation(telvonexMediaTypeService.TryGetVideoInformation(mediaTypes),
                    telvonexMediaTypeService.TryGetAudioInformation(mediaTypes),
                    telvonexMediaTypeService.TryGetApplicationDataInformation(mediaTypes));
            }

            var now = timeSource.UtcNow;
            diagnosticDataManager.Log(now, mediaFrame);
            if (IsTimeToInvokeDiagnosticUpdate(now))
            {
                InvokeDiagnosticUpdate(now);
            }
        }

        private bool IsTimeToInvokeDiagnosticUpdate(DateTime now)
        {
            // Example: with a one-minute interval and the last update at t, a frame at t+59s
            // returns false and one at t+60s fires and moves the mark to its own arrival time.
            // Updates are checked only on Write, so no frames means no events.
            if (now < previousDiagnosticUpdateTime + UpdateInterval)
            {
                return false;
            }

            previousDiagnosticUpdateTime = now;
            return true;
        }

        private void InvokeDiagnosticUpdate(DateTime now)
        {
            var information = diagnosticDataManager.GetDiagnosticInfo(now);

            // send timestamp, and reports since last invoke
            DiagnosticUpdate?.Invoke(this, new DiagnosticEventArgs(information));
        }

        /// <summary>
        /// Log frames and media types newly received.
        /// </summary>
        private class DiagnosticDataManager
        {
            /// <summary>
            /// Rate window; timestamps older than this are dropped when a report is built.
            /// </summary>
            private readonly TimeSpan interval;
            /// <summary>
            /// Guards majorFormatTimestamps for Log and GetDiagnosticInfo.
            /// </summary>
            private readonly object objLock = new object();
            /// <summary>
            /// Arrival times per major format; a format stays as a key once seen, so it keeps being
            /// reported, at 0 once its frames age out.
            /// </summary>
            private readonly Dictionary<MajorFormat, List<DateTime>> majorFormatTimestamps = new Dictionary
                <MajorFormat, List<DateTime>>();

            [CanBeNull] private VideoInformation videoInformation;
            [CanBeNull] private AudioInformation audioInformation;
            [CanBeNull] private ApplicationDataInformation applicationDataInformation;

            /// <summary>
            /// Initializes a new instance of the <see cref="DiagnosticDataManager" /> class.
            /// </summary>
            /// <param name="interval">Timespan for keeping values.</param>
            public DiagnosticDataManager(TimeSpan interval)
            {
                this.interval = interval;
            }

            /// <summary>
            /// Add new video/audio information from Telvonex Media type.
            /// </summary>
            public void AddMediaTypeInformation([CanBeNull]VideoInformation videoInformation, [CanBeNull]AudioInformation audioInformation, [CanBeNull]ApplicationDataInformation applicationDataInformation)
            {
                this.videoInformation = videoInformation;
                this.audioInformation = audioInformation;
                this.applicationDataInformation = applicationDataInformation;
            }

            /// <summary>
            /// Add new key point in time.
            /// </summary>
            /// <param name="now">Current time.</param>
            /// <param name="mediaFrame">Media sample to be logged.</param>
            public void Log(DateTime now, MediaFrame mediaFrame)
            {
                lock (objLock)
                {
                    AddNewTimestamp(mediaFrame.MajorFormat, now);
                }
            }

            /// <summary>
            /// Remove old key points in time, and get current DiagnosticInfo
            /// </summary>
            /// <param name="now">Current time.</param>
            public DiagnosticInfo GetDiagnosticInfo(DateTime now)
            {
                lock (objLock)
                {
                    // Pruning happens only here, so lists grow between reports and are trimmed to
                    // the last window just before counting.
                    RemoveOldTimestamps(now);

                    // Rate per format is frames in the window divided by its length in seconds,
                    // e.g. 1800 frames in a 60-second window give 30; the new dictionary is a
                    // snapshot that later frames do not change.
                    return new DiagnosticInfo(now, majorFormatTimestamps.ToDictionary(x => x.Key, x => x.Value.Count / interval.TotalSeconds), videoInformation, audioInformation, applicationDataInformation);
                }
            }

            private void AddNewTimestamp(MajorFormat majorFormat, DateTime now)
            {
                if (majorFormatTimestamps.TryGetValue(majorFormat, out var frameTimestamps))
                {
                    frameTimestamps.Add(now);
                }
                else
                {
                    majorFormatTimestamps.Add(majorFormat, new List<DateTime>() { now });
                }
            }

            private void RemoveOldTimestamps(DateTime now)
            {
                foreach (var majorFormat in majorFormatTimestamps.Keys)
                {
                    // A timestamp exactly one interval old is dropped; changing the lists while
                    // iterating the keys is allowed because the key set itself stays unchanged.
                    majorFormatTimestamps[majorFormat].RemoveAll(x => x <= now - interval);
                }
            }
        }
    }
}
