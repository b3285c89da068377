/*
 * Describes a search time range plus a third, current time, all fixed after construction. The
 * two-argument constructor chains to the three-argument one with default(DateTime), which is
 * DateTime.MinValue, so CurrentTime is still serialized, just with that minimum value.
 */
namespace WindowsClientApi.Video.Metadata
{
  using System;
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class SearchIntervalDto : Dto
  {
    /// <summary>
    /// The three times are stored as given, with no check of their order.
    /// </summary>
    public SearchIntervalDto( DateTime startTime, 
                              DateTime endTime,
                              DateTime currentTime )
    {
      StartTime = startTime;
      EndTime = endTime;
      CurrentTime = currentTime;
    }

    /// <summary>
    /// The newer clients' form: no current time (the server does not read it).
    /// </summary>
    public SearchIntervalDto( DateTime startTime, DateTime endTime )
      : this( startTime, endTime, default( DateTime ) )
    {
    }

    [ DataMember ]
    public DateTime StartTime { get; private set; }

    [ DataMember ]
    public DateTime EndTime { get; private set; }

    [ DataMember ]
    public DateTime CurrentTime { get; private set; }
  }
}
