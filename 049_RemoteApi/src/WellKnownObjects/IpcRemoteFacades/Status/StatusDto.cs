/*
 * Plain [Serializable] types for a status snapshot: a list of per-camera entries, each with an id,
 * a name and a recording-error flag, plus an HTTP port number and a server id held as a string.
 * Unlike the data-contract types elsewhere, these carry no DataMember attributes.
 */
namespace WellKnownObjects.IpcRemoteFacades.Status
{
  using System;
  using System.Collections.Generic;

  [Serializable]
  public class CameraStatusDto
  {
    public CameraStatusDto( int id, 
                            string cameraName, 
                            bool hasRecordingError )
    {
      Id = id;
      CameraName = cameraName;
      HasRecordingError = hasRecordingError;
    }

    public int Id { get; set; }
    public string CameraName { get; set; }
    public bool HasRecordingError { get; set; }
  }

  [Serializable]
  public class StatusDto
  {
    /// <summary>
    /// StatusDto has no constructor, so this list is null and the port is zero until assigned.
    /// </summary>
    public IList< CameraStatusDto > CameraStatusList { get; set; }
    public int AcsHttpPort { get; set; }
    public string ServerId { get; set; }
  }
}
