/*
 * Carries one media frame: a major format code, sync-point and pre-roll flags, a timestamp and the
 * raw bytes. With no constructor, Data is null until set.
 */
namespace WindowsClientApi.Video.Scrubbing
{
  using System;
  using System.Runtime.Serialization;
  using Common;
  using Streaming.MediaStreaming;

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
