/*
 * Holds a motion-detection version setting: an optional camera id, whether VMD2 is installed and
 * the current version. CameraId is nullable, so an instance may carry no camera id. All three
 * properties can be changed after construction.
 */
namespace WindowsClientApi.Video.MotionDetection
{
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class VmdVersionConfigurationDto : Dto
  {
    public VmdVersionConfigurationDto( int? cameraId, 
                                       bool isVmd2Installed, 
                                       MotionDetectionVersion currentVersion )
    {
      CameraId = cameraId;
      IsVmd2Installed = isVmd2Installed;
      CurrentVersion = currentVersion;
    }

    [DataMember]
    public int? CameraId { get; set; }

    [DataMember]
    public bool IsVmd2Installed { get; set; }

    [DataMember]
    public MotionDetectionVersion CurrentVersion { get; set; }
  }
}
