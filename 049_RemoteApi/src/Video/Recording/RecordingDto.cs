/*
 * Describes one recorded sequence: its camera, video and audio formats, target frame rate,
 * triggering rule, start, stop and trigger times, and whether it is ongoing or has metadata. The
 * full constructor copies each argument to a property with a private setter, and the parameterless
 * one chains to it with placeholder values. HasAudio has no DataMember and is worked out from
 * AudioFormat, so only the format is serialized and the flag is recomputed wherever the object is
 * read.
 */
namespace WindowsClientApi.Video.Recording
{
  using System;
  using System.Runtime.Serialization;
  using Common;
  using Services.RuleHandling;
  using Cameras;
  using Streaming.MediaStreaming.Obsolete;

  [DataContract]
  public class RecordingDto : Dto
  {
    /// <summary>
    /// Builds a placeholder: sequence id -1, an empty camera, video and audio formats None (so
    /// HasAudio is false), frame rate 0, a customizable rule with null ids and an empty name, an
    /// empty rule name, not ongoing and no metadata. DateTime.Now is read three times, so the
    /// start, stop and trigger times can differ by a few ticks.
    /// </summary>
    public RecordingDto()
      : this( -1, new MinimalCameraDto(), VideoFormatDto.None, AudioFormatDto.None, 0,
      new RuleInfoDto( default( int? ), default( int? ), RuleType.Customizable, string.Empty ), string.Empty, DateTime.Now,
      DateTime.Now, DateTime.Now, false, false )
    {                      
    }

    /// <summary>
    /// Stores each argument as given; nothing checks that the stop time follows the start time or
    /// that camera and ruleInfo are non-null.
    /// </summary>
    public RecordingDto( 
      int sequenceId, MinimalCameraDto camera, VideoFormatDto videoFormat, AudioFormatDto audioFormat, 
                 double targetFrameRate, 
                 RuleInfoDto ruleInfo, string ruleName,
                 DateTime startTime, DateTime stopTime, DateTime triggerTime, bool isOngoing, bool hasMetadata )
    {
      SequenceId = sequenceId;
      Camera = camera;
      VideoFormat = videoFormat;
      AudioFormat = audioFormat;
      TargetFrameRate = targetFrameRate;
      RuleInfo = ruleInfo;
      RuleName = ruleName;
      StartTime = startTime;
      StopTime = stopTime;
      TriggerTime = triggerTime;
      IsOngoing = isOngoing;
      HasMetadata = hasMetadata;
    }

    [ DataMember ]
    public int SequenceId { get; private set; }

    [ DataMember ]
    public MinimalCameraDto Camera { get; private set; }

    [ DataMember ]
    public VideoFormatDto VideoFormat { get; private set; }

    [ DataMember ]
    public AudioFormatDto AudioFormat { get; private set; }

    /// <summary>True when the recording has an audio track (an audio format other than None).</summary>
    public bool HasAudio => AudioFormat != AudioFormatDto.None;

    [ DataMember ]
    public double TargetFrameRate { get; private set; }

    [ DataMember ]
    public int VideoCompression { get; private set; }

    [ DataMember ]
    public RuleInfoDto RuleInfo { get; private set; }

    [ DataMember ]
    public string RuleName { get; private set; }

    [ DataMember ]
    public DateTime StartTime { get; private set; }

    [ DataMember ]
    public DateTime StopTime { get; private set; }

    [ DataMember ]
    public DateTime TriggerTime { get; private set; }

    [ DataMember ]
    public bool IsOngoing { get; private set; }

    [ DataMember ]
    public bool HasMetadata { get; private set; }

    /// <summary>
    /// The recording is kept from automatic deletion (read by the scheduled export list).
    /// </summary>
    [ DataMember ]
    public bool DeletionLock { get; private set; }
  }
}
