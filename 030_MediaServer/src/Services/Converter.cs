/*
 * Converts prepared-stream results from the recording layer into the playback result type. The
 * URI, timeout and both invalidation flags are copied unchanged, and the status is mapped one
 * member at a time.
 */
using Server.Video.Recording;

namespace MediaServer.Services
{
  public static class Converter
  {
    public static PreparedPlaybackStreamResult ToPreparedPlaybackStreamResult(PreparedStreamResult preparedStreamResult)
    {
      // Only the status is translated; the other four values go to the constructor in the order
      // they are read.
      return new PreparedPlaybackStreamResult(ToPreparedPlaybackStreamStatus(preparedStreamResult.Status), preparedStreamResult.Uri, preparedStreamResult.Timeout,
                                              preparedStreamResult.InvalidAfterConnect, preparedStreamResult.InvalidAfterReboot);
    }

    private static PreparedPlaybackStreamStatus ToPreparedPlaybackStreamStatus(PreparedStreamStatus preparedStreamStatus)
    {
      // Each of the ten known statuses maps to the playback status of the same name, so an added
      // member needs a matching case here.
      switch (preparedStreamStatus)
      {
        case PreparedStreamStatus.Ok:
          return PreparedPlaybackStreamStatus.Ok;
        case PreparedStreamStatus.UnknownError:
          return PreparedPlaybackStreamStatus.UnknownError;
        case PreparedStreamStatus.AuthorizationFailed:
          return PreparedPlaybackStreamStatus.AuthorizationFailed;
        case PreparedStreamStatus.RecordingNotFound:
          return PreparedPlaybackStreamStatus.RecordingNotFound;
        case PreparedStreamStatus.CameraNotFound:
          return PreparedPlaybackStreamStatus.CameraNotFound;
        case PreparedStreamStatus.CameraDisabled:
          return PreparedPlaybackStreamStatus.CameraDisabled;
        case PreparedStreamStatus.NoDefaultConfigurationFound:
          return PreparedPlaybackStreamStatus.NoDefaultConfigurationFound;
        case PreparedStreamStatus.NoTransportSpecified:
          return PreparedPlaybackStreamStatus.NoTransportSpecified;
        case PreparedStreamStatus.TransportNotSupported:
          return PreparedPlaybackStreamStatus.TransportNotSupported;
        case PreparedStreamStatus.TransportOnlySupportedForMjpeg:
          return PreparedPlaybackStreamStatus.TransportOnlySupportedForMjpeg;
        // Any other value, such as an undefined integer cast to the enum, ends here in a thrown
        // exception whose message carries the value, instead of being mapped silently.
        default:
          throw Telvonex.Core.Contracts.Asserter.FailException("Unknown prepared stream status type: {0}", preparedStreamStatus);
      }
    }
  }
}
