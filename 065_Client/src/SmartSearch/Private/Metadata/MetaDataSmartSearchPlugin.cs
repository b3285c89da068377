/*
 * Runs one metadata search for a configuration through a remote facade and turns its streamed
 * callbacks into events. Each partial result is filled into a model obtained from the result
 * factory and raised through ResultAdded. Both partial results and pure progress updates raise
 * ProgressChanged. IsActive tells a progress aggregator whether to count this plugin. It is true
 * while the search runs, then stays true only if at least one result arrived, and becomes false
 * after a logged non-fatal failure. Cancellation is swallowed and leaves IsActive as it was.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using CA.Core.Remoting;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Metadata;

namespace Client.SmartSearch.Private.Metadata
{
    internal class MetaDataSmartSearchPlugin : ISmartSearchPlugin
    {
        private readonly IMetadataSmartSearchFacade metadataSmartSearchFacade;
        /// <summary>
        /// Invoked once per partial result; the returned model is filled with camera and time span
        /// before being raised.
        /// </summary>
        private readonly Func<SmartSearchResultModel> resultProvider;

        public MetaDataSmartSearchPlugin(Func<SmartSearchResultModel> resultProvider, IMetadataSmartSearchFacade metadataSmartSearchFacade)
        {
            this.resultProvider = resultProvider;
            this.metadataSmartSearchFacade = metadataSmartSearchFacade;
        }

        public double Progress { get; private set; }

        /// <summary>
        /// Fixed at 1, so in a weighted average this plugin counts the same as any other plugin
        /// with weight 1.
        /// </summary>
        public double ProgressWeight { get; } = 1;

        public bool IsActive { get; private set; }

        public event EventHandler ProgressChanged;

        public event EventHandler<EventArgs<SmartSearchResultModel>> ResultAdded;

        public async Task SearchAsync(SmartSearchConfiguration configuration, CancellationToken ct)
        {
            try
            {
                this.IsActive = true;
                // Reset is needed because the callbacks below only let Progress grow through
                // Math.Max; otherwise a previous search's high value would persist.
                this.Progress = 0;

                // MinimumArea is divided by 100, so a configured 25 is sent as 0.25;
                // MinimumDuration passes through unchanged.
                var search = new SmartSearchCriteriaDto(CreateCameraDetectionAreaDto(configuration), CreateSearchIntervalDto(configuration))
                             {
                                 MinimumArea = configuration.MinimumArea / 100d,
                                 MinimumDuration = configuration.MinimumDuration
                             };

                // Captured by the partial-result callback and read after the await to decide
                // whether the plugin stays active.
                var anyResults = false;

                var localResults = new RemoteResults<MetadataSmartSearchPartialResultDto>(dto =>
                                                                                          {
                                                                                              anyResults = true;
                                                                                              var result = this.resultProvider.Invoke();
                                                                                              result.SetData(configuration.Camera, dto.MetadataSmartSearchResult.StartTime, dto.MetadataSmartSearchResult.EndTime);
                                                                                              this.ResultAdded?.Invoke(this, new EventArgs<SmartSearchResultModel>(result));
                                                                                              // Math.Max keeps progress monotonic if callbacks
                                                                                              // report lower values late; 0.6 followed by 0.4
                                                                                              // leaves 0.6.
                                                                                              this.Progress = Math.Max(this.Progress, dto.Progress);
                                                                                              this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                                                                                          });

                var localProgress = new RemoteResults<MetadataSmartSearchProgressResultDto>(dto =>
                                                                                            {
                                                                                                this.Progress = Math.Max(this.Progress, dto.Progress);
                                                                                                this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                                                                                            });

                // Completes when the facade finishes; the two callbacks above fire while it runs.
                // The server is taken from the configured camera.
                await this.metadataSmartSearchFacade.SearchAsync(new ServerIdDto(configuration.Camera.ServerId), search, localResults, localProgress, ct);

                // A search with no hits marks the plugin inactive, so it stops weighing on
                // combined progress.
                this.IsActive = anyResults;
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                // After a failure the plugin is excluded from progress weighting, even though
                // Progress keeps its last value.
                this.IsActive = false;
            }
        }

        /// <summary>
        /// Start and End come from the configuration; the current UTC time is passed as the third
        /// argument.
        /// </summary>
        private static SearchIntervalDto CreateSearchIntervalDto(SmartSearchConfiguration configuration) => new SearchIntervalDto(configuration.Start, configuration.End, DateTime.UtcNow);

        /// <summary>
        /// The camera id's Value and every detection-area point, converted to a PointDto, make up
        /// the area sent with the search.
        /// </summary>
        private static CameraDetectionAreaDto CreateCameraDetectionAreaDto(SmartSearchConfiguration configuration) => new CameraDetectionAreaDto(configuration.Camera.Id.Value, configuration.DetectionArea.Select(p => new PointDto(p.X, p.Y)));
    }
}
