namespace WindowsClientApi.Video.Metadata
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using Common;

  /// <summary>
  /// The objects found in one frame's metadata, for redaction boxes, and the search's progress.
  /// </summary>
  [DataContract]
  public class MetadataVideoRedactionPartialResultDto : Dto
  {
    [ DataMember ]
    public DateTime FrameTimeStamp { get; set; }

    [ DataMember ]
    public IList<MetadataBoundingBoxDto> MetadataBoundingBoxes { get; set; }

    [ DataMember ]
    public double Progress { get; set; }
  }
}
