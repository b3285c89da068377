/*
 * Reports one camera's smart-search progress without any result; unlike the partial-result
 * message, both properties have public setters and can change after construction.
 */
namespace WindowsClientApi.Video.Metadata
{
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class MetadataSmartSearchProgressResultDto : Dto
  {
    public MetadataSmartSearchProgressResultDto( int cameraId, double progress )
    {
      CameraId = cameraId;
      Progress = progress;
    }

    [ DataMember ]
    public int CameraId { get; set; }

    [ DataMember ]
    public double Progress { get; set; }
  }
}
