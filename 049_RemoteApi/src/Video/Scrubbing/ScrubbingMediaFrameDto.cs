/*
 * Groups a camera's sequence id with a list of frames and their media type bytes; with no
 * constructor, both collections are null until assigned.
 */
namespace WindowsClientApi.Video.Scrubbing
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class ScrubbingMediaFrameDto : Dto
  {
    [ DataMember ]
    public int CameraId { get; set; }

    [ DataMember ]
    public int SequenceId { get; set; }

    [ DataMember ]
    public IList< MediaFrameDto > MediaFrames { get; set; }

    [ DataMember ]
    public IReadOnlyList< byte > MediaTypeData { get; set; }
  }
}
