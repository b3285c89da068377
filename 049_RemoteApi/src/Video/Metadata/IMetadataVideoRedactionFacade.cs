namespace WindowsClientApi.Video.Metadata
{
  using System.ServiceModel;
  using System.Threading;
  using System.Threading.Tasks;
  using Common;

  /// <summary>
  /// The objects in a camera's recorded metadata, to place redaction boxes on them.
  /// </summary>
  [ServiceContract]
  public interface IMetadataVideoRedactionFacade
  {
    Task<bool> HasMetadataAsync(IdDto cameraId, SearchIntervalDto searchInterval, CancellationToken ct);

    Task FetchBoundingBoxesFromMetadataAsync(IdDto cameraId, SearchIntervalDto searchInterval, IRemoteResults<MetadataVideoRedactionPartialResultDto> partialResult, IRemoteResults<MetadataProgressResultDto> progress, CancellationToken ct);
  }
}
