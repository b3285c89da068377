/*
 * Holds the state of five kinds of recording: manual, continuous, motion, object detection and
 * action rule. The first three are serialized through their private backing fields, so their
 * data-contract member names are the field names. The other two are auto-properties serialized
 * under their property names.
 */
namespace WindowsClientApi.Video.Recording
{
  using System.Runtime.Serialization;
  using Common;

  [ DataContract ]
  public class RecordingStatesDto : Dto
  {
    [ DataMember ]
    private RecordingState manualRecordingState;
    [ DataMember ]
    private RecordingState continuousRecordingState;
    [ DataMember ]
    private RecordingState motionRecordingState;

    /// <summary>
    /// Only the three field-backed states are set to Stopped here; the object detection and action
    /// rule states keep the default value of RecordingState.
    /// </summary>
    public RecordingStatesDto() 
    {            
      ManualRecordingState    = RecordingState.Stopped;
      ContinuousRecordingState = RecordingState.Stopped;
      MotionRecordingState     = RecordingState.Stopped;                   
    }

    public RecordingState ManualRecordingState
    {
      get { return manualRecordingState; }
      set { manualRecordingState = value; }
    }

    public RecordingState ContinuousRecordingState
    {
      get { return continuousRecordingState; }
      set { continuousRecordingState = value; }
    }

    public RecordingState MotionRecordingState
    {
      get { return motionRecordingState; }
      set { motionRecordingState = value; }
    }

    [DataMember]
    public RecordingState ObjectDetectionRecordingState { get; set; }

    [DataMember]
    public RecordingState ActionRuleRecordingState { get; set; }
  }
}
