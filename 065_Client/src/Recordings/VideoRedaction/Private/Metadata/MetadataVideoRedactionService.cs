/*
 * Wraps the metadata redaction facade for two operations: checking whether a recording interval
 * has metadata, and streaming bounding-box results from that metadata. Neither method lets
 * cancellation escape, nor exceptions that IsNotFatal accepts; both log these instead. SearchAsync
 * keeps IsSearching and Progress current and forwards each partial result through ResultAdded as
 * the facade's callbacks fire.
 */
using Telvonex.Core.Logging;
using CA.Core.Remoting;
using System;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.Metadata;
using EventArgs = System.EventArgs;
using WindowsClientApi.Video.Metadata;

namespace Client.Recordings.VideoRedaction.Private.Metadata
{
    internal class MetadataVideoRedactionService : IMetadataVideoRedactionService
    {
        private readonly IMetadataVideoRedactionFacade metadataVideoRedactionFacade;

        public event EventHandler IsSearchingChanged;

        public event EventHandler<Telvonex.Core.Threading.EventArgs<MetadataVideoRedactionPartialResultDto>> ResultAdded;

        public double Progress { get; private set; }

        public bool IsSearching { get; private set; }

        public MetadataVideoRedactionService(IMetadataVideoRedactionFacade metadataVideoRedactionFacade)
        {
            this.metadataVideoRedactionFacade = metadataVideoRedactionFacade;
        }

        /// <summary>
        /// Returns the facade's answer, or false when the check is canceled or fails, so callers
        /// cannot tell "no metadata" apart from an error.
        /// </summary>
        public async Task<bool> HasMetadataAsync(IdDto idDto, SearchIntervalDto searchIntervalDto, CancellationToken ct)
        {
            try
            {
                return await metadataVideoRedactionFacade.HasMetadataAsync(idDto, searchIntervalDto, ct);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Has metadata check for video redaction was canceled.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unable to check if meta data exist for recording. {0}", e);
            }

            return false;
        }

        public async Task SearchAsync(IdDto idDto, SearchIntervalDto searchIntervalDto, CancellationToken ct)
        {
            try
            {
                // IsSearching becomes true and its event fires before Progress resets, so
                // listeners see the search start even if the facade throws at once.
                IsSearching = true;
                IsSearchingChanged?.Invoke(this, EventArgs.Empty);
                Progress = 0;
                var metadataPartialResults = new RemoteResults<MetadataVideoRedactionPartialResultDto>(
                    dto =>
                    {
                        ResultAdded?.Invoke(this, new Telvonex.Core.Threading.EventArgs<MetadataVideoRedactionPartialResultDto>(dto));
                        // Progress only rises because both callbacks keep the larger value;
                        // reports of 0.4 and then 0.3 leave 0.4.
                        Progress = Math.Max(Progress, dto.Progress);
                    });

                var progressResults = new RemoteResults<MetadataProgressResultDto>(dto => { Progress = Math.Max(Progress, dto.Progress); });
                await metadataVideoRedactionFacade.FetchBoundingBoxesFromMetadataAsync(idDto, searchIntervalDto, metadataPartialResults, progressResults, ct);
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Metadata search for video redaction was canceled by user.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Unable to fetch bounding boxes from meta data. {0}", e);
            }
            finally
            {
                // Runs after success, cancellation or a logged failure, so IsSearching returns to
                // false; Progress keeps its last value.
                IsSearching = false;
                IsSearchingChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
