/*
 * Runs a metadata search for one camera on its server and reports what it finds. It builds a
 * criteria DTO from the configuration and passes two callbacks to the facade. Each partial result
 * becomes a result model that is raised through ResultAdded, and both callbacks raise progress.
 * Progress never drops during a search, and IsActive ends true only if at least one result
 * arrived.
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
using WindowsClientApi.VideoSourceHandling.Metadata;
using WindowsClientApi.Video.Metadata;

namespace Client.Recordings.SmartSearch.Private.Metadata
{
  internal class MetaDataSmartSearchPlugin : ISmartSearchPlugin
  {
    private readonly Func<SmartSearchResultParameters, SmartSearchResultModel> resultProvider;
    private readonly IMetadataSmartSearchFacade metadataSmartSearchFacade;

    public MetaDataSmartSearchPlugin(
      Func<SmartSearchResultParameters, SmartSearchResultModel> resultProvider,
      IMetadataSmartSearchFacade metadataSmartSearchFacade)

    {
      this.resultProvider = resultProvider;
      this.metadataSmartSearchFacade = metadataSmartSearchFacade;
    }

    public event EventHandler? ProgressChanged;
    public event EventHandler<Telvonex.Core.Threading.EventArgs<SmartSearchResultModel>?>? ResultAdded;

    public double Progress { get; private set; }

    public double ProgressWeight => 1; // Weight of the progress of this plugin, used when summarizing from multiple plugins.

    public bool IsActive { get; private set; }

    public async Task SearchAsync(SmartSearchConfiguration configuration, CancellationToken ct)
    {
      try
      {
        // IsActive is true while the call runs, so progress summing counts this plugin. On
        // cancellation it stays true, because that catch leaves it untouched.
        IsActive = true;
        Progress = 0;
        // Minimum height and width are divided by 100 before sending, so a configured 25 is sent
        // as 0.25; the duration passes through unchanged.
        var dto = new SmartSearchCriteriaDto(CreateCameraDetectionAreaDto(configuration), CreateSearchIntervalDto(configuration))
        {
          MinimumHeight = configuration.MinimumHeight / 100d,
          MinimumWidth = configuration.MinimumWidth / 100d,
          MinimumDuration = configuration.MinimumDuration
        };

        // Set by the results callback, this flag decides the final IsActive value.
        var result = false;
        var resultsCallback = new RemoteResults<MetadataSmartSearchPartialResultDto>(searchResultDto =>
        {
          result = true;
          // Only the camera and the start and end times of the partial result reach
          // resultProvider, which builds the model that subscribers receive.
          var searchResult = resultProvider(new SmartSearchResultParameters(configuration.Camera, searchResultDto.MetadataSmartSearchResult.StartTime, searchResultDto.MetadataSmartSearchResult.EndTime));

          ResultAdded?.Invoke(this, new Telvonex.Core.Threading.EventArgs<SmartSearchResultModel>(searchResult));

          // Math.Max keeps progress from going backwards if a lower value arrives late, so 0.6
          // followed by 0.4 stays 0.6.
          Progress = Math.Max(Progress, searchResultDto.Progress);
          ProgressChanged?.Invoke(this, EventArgs.Empty);
        });

        var progressCallback = new RemoteResults<MetadataSmartSearchProgressResultDto>(progressDto =>
        {
          Progress = Math.Max(Progress, progressDto.Progress);
          ProgressChanged?.Invoke(this, EventArgs.Empty);
        });

        await metadataSmartSearchFacade.SearchAsync(new ServerIdDto(configuration.Camera.ServerId!.Value), dto, resultsCallback, progressCallback, ct);

        // A search that finished with no results leaves the plugin inactive, so the timeline
        // module leaves it out of the combined progress.
        IsActive = result;
      }
      catch (OperationCanceledException)
      {
        // Just return
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        // Non-fatal failures, including a camera without a ServerId, are logged and mark the
        // plugin inactive instead of propagating.
        Log.Warn(ex);
        IsActive = false;
      }
    }

    private static SearchIntervalDto CreateSearchIntervalDto(SmartSearchConfiguration configuration)
    {
      return new SearchIntervalDto(configuration.Start, configuration.End);
    }

    private static CameraDetectionAreaDto CreateCameraDetectionAreaDto(SmartSearchConfiguration configuration)
    {
      // The camera Id is cast to int, and each detection-area point is copied into a PointDto.
      return new CameraDetectionAreaDto((int)configuration.Camera.Id!, configuration.DetectionArea.Select(p => new PointDto(p.X, p.Y)).ToList());
    }
  }
}
