/*
 * Packages one encoded snapshot as a camera id, a single frame and the media type bytes that go
 * with it. EncodedSnapshotDto uses the MediaFrameDto declared below in this same namespace, not
 * the one in the Scrubbing namespace. The snapshot's three values are fixed after construction,
 * while the frame's properties stay publicly settable.
 */
namespace WindowsClientApi.Video.Snapshots
{
  using System;
  using System.Runtime.Serialization;
  using Common;

  /// <summary>
  /// Properties have private setters, so they are filled by the constructor; DataContract deserialization
  /// uses the private setters.
  /// </summary>
  [DataContract]
  public class EncodedSnapshotDto : Dto
  {
    public EncodedSnapshotDto( int cameraId,
                               MediaFrameDto mediaFrame,
                               byte[ ] mediaType )
    {
      CameraId = cameraId;
      MediaFrame = mediaFrame;
      MediaType = mediaType;
    }

    [ DataMember ]
    public int CameraId { get; private set; }

    [ DataMember ]
    public byte[ ] MediaType { get; private set; }

    [ DataMember ]
    public MediaFrameDto MediaFrame { get; private set; }
  }

  /// <summary>
  /// Has the same members as the scrubbing frame type but is a separate class, so converting
  /// between the two means copying each property.
  /// </summary>
  [DataContract]
  public class MediaFrameDto : Dto
  {
    [ DataMember ]
    public int MajorFormat { get; set; }

    [ DataMember ]
    public bool IsSyncPoint { get; set; }

    [ DataMember ]
    public bool PreRoll { get; set; }

    [ DataMember ]
    public DateTime DateTime { get; set; }

    [ DataMember ]
    public byte[ ] Data { get; set; }
  }
}
