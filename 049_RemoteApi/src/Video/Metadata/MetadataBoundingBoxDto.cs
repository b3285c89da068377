namespace WindowsClientApi.Video.Metadata
{
  using System.Runtime.Serialization;

  /// <summary>
  /// One object the camera's analytics found in a frame: its id and box edges (-1 to 1, as the metadata has them).
  /// </summary>
  [DataContract]
  public class MetadataBoundingBoxDto
  {
    [ DataMember ]
    public int ObjectId { get; set; }

    [ DataMember ]
    public double Left { get; set; }

    [ DataMember ]
    public double Top { get; set; }

    [ DataMember ]
    public double Right { get; set; }

    [ DataMember ]
    public double Bottom { get; set; }
  }
}
