/*
 * Links one camera, by id and name, to the root path of the drive it records to. The server id is
 * handed to the Dto base constructor rather than stored here. The three values of its own are
 * fixed after construction by private setters.
 */
namespace WindowsClientApi.Video.Recording
{
  using System;
  using System.Runtime.Serialization;
  using Common;

  [ DataContract ]
  public class CameraRecordingStorageInfoDto : Dto
  {
    public CameraRecordingStorageInfoDto( Guid serverId, 
                                          int cameraId, 
                                          string cameraName, 
                                          string driveRootPath ) : base( serverId )
    {
      CameraId = cameraId;
      CameraName = cameraName;
      DriveRootPath = driveRootPath;
    }

    [ DataMember ]
    public int CameraId { get; private set; }

    [ DataMember ]
    public string CameraName { get; private set; }

    [ DataMember ]
    public string DriveRootPath { get; private set; }
  }
}
