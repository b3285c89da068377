/*
 * Bundles one camera's smart-search progress value with a single result time span, so both arrive
 * in one message. All three values are set by the constructor and have private setters, so they
 * stay fixed after construction. The progress value is stored as given and is not range-checked
 * here.
 */
namespace WindowsClientApi.Video.Metadata
{
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class MetadataSmartSearchPartialResultDto : Dto
  {
    public MetadataSmartSearchPartialResultDto( int cameraId, 
                                                       double progress, 
                                                       MetadataSmartSearchResultDto metadataSmartSearchResultDto )
    {
      CameraId = cameraId;
      Progress = progress;
      MetadataSmartSearchResult = metadataSmartSearchResultDto;
    }

    [DataMember]
    public int CameraId { get; private set; }

    [DataMember]
    public double Progress { get; private set; }

    [DataMember]
    public MetadataSmartSearchResultDto MetadataSmartSearchResult { get; private set; }
  }
}
