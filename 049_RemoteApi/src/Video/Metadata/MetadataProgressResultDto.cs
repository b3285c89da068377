namespace WindowsClientApi.Video.Metadata
{
  using System.Runtime.Serialization;
  using Common;

  /// <summary>
  /// How far a search through a recording's metadata has come.
  /// </summary>
  [DataContract]
  public class MetadataProgressResultDto : Dto
  {
    [ DataMember ]
    public double Progress { get; set; }
  }
}
