/*
 * Immutable pair of a server id and the recordings to play back from it; only the recordings
 * argument is checked for null.
 */
using Telvonex.ClientCommunication.Servers;

using Telvonex.Core.Contracts;



namespace Client.Logs

{

  public class PlaybackRequest

  {

    public PlaybackRequest(ServerId server, RecordingsList recordings)

    {

      Parameter.RequiresNotNull(recordings);



      ServerId = server;

      Recordings = recordings;

    }



    public ServerId ServerId { get; private set; }

    public RecordingsList Recordings { get; private set; }

  }

}
