/*
 * Carries one camera's detection area as a camera id and a sequence of points; the constructor
 * stores both as given, and private setters keep them fixed after construction.
 */
namespace WindowsClientApi.Video.Metadata
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class CameraDetectionAreaDto : Dto
  {
    public CameraDetectionAreaDto( int cameraId, IEnumerable<PointDto> detectionArea )
    {
      CameraId = cameraId;
      DetectionArea = detectionArea;
    }

    [ DataMember ]
    public int CameraId { get; private set; }

    [ DataMember ]
    public IEnumerable<PointDto> DetectionArea { get; private set; }
  }
}
