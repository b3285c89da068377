/*
 * Describes one smart-search result as a start and end time, both fixed by the constructor;
 * nothing here checks that the start comes before the end.
 */
namespace WindowsClientApi.Video.Metadata
{
  using System;
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class MetadataSmartSearchResultDto : Dto
  {
    public MetadataSmartSearchResultDto( DateTime startTime, 
                                         DateTime endTime )
    {
      StartTime = startTime;
      EndTime = endTime;
    }

    [ DataMember ]
    public DateTime EndTime { get; private set; }

    [ DataMember ]
    public DateTime StartTime { get; private set; }
  }
}
