using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Video.LiveViewStreaming
{
  /// <remarks>For internal use only.</remarks>
  /// <summary>
  /// Represents a client request to get a live stream.
  /// </summary>
  [DataContract]
  public class LiveViewRequestDto : MediaStreamingRequestDto
  {
    /// <remarks>For internal use only.</remarks>
    /// <summary>
    /// Selects the live view type requested.
    /// </summary>
    [DataMember]
    public LiveViewTypeDto LiveViewType { get; set; }
    /// <remarks>For internal use only.</remarks>
    /// <summary>
    /// List of globally unique IDs of hardware pass-through streams.
    /// </summary>
    [DataMember]
    public ICollection<IdDto> HardwarePassthroughStreams { get; set; }
  }
}
