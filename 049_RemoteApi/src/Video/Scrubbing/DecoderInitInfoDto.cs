/*
 * Carries a camera id, a sequence id and a read-only list of media type bytes; there is no
 * constructor, so all three start at their defaults until set.
 */
namespace WindowsClientApi.Video.Scrubbing
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class DecoderInitInfoDto : Dto
  {
    [ DataMember ]
    public int CameraId { get; set; }

    [ DataMember ]
    public IReadOnlyList< byte > MediaTypeData { get; set; }

    [ DataMember ]
    public int SequenceId { get; set; }
  }
}
