/*
 * Carries a recording-state change for a camera as a server event, together with a sequence id;
 * all three values are fixed after construction.
 */
namespace WindowsClientApi.Video.Recording
{
  using System;
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class RecordingStatesEventArgs : ServerEventArgs
  {
    public RecordingStatesEventArgs( int cameraDatabaseId, RecordingStatesDto recordingStates, int sequenceDatabaseId )
    {
      // Rejects a null states object at once, so any instance built through this constructor has a
      // non-null RecordingStates.
      if( recordingStates == null )
        throw new ArgumentNullException( "recordingStates" );

      CameraDatabaseId = cameraDatabaseId;
      RecordingStates = recordingStates;
      SequenceDatabaseId = sequenceDatabaseId;
    }

    [ DataMember ]
    public int CameraDatabaseId { get; private set; }

    [ DataMember ]
    public RecordingStatesDto RecordingStates { get; private set; }

    [ DataMember ]
    public int SequenceDatabaseId { get; private set; }
  }
}
