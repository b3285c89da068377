/*
 * Holds the fixed settings that describe one export, such as camera, trigger, time range, dewarp,
 * notes, audio and quality, for the container writer to record. Values are stored once by the
 * constructors, and enums are converted to numbers on the way in. ShowOverlays is set only by the
 * longer overload and stays false otherwise.
 */
using System;

namespace AcsCore.Export
{
  public class TelvonexExportAttributes
  {
    private readonly byte[] transformTable;

    public TelvonexExportAttributes(
      string videoPort, string cameraId, string cameraName, FilePlayerTiltOrientation tiltOrientation,
      string triggerName, DateTime startTime, DateTime stopTime, FilePlayerDewarpAttributes? dewarpAttributes,
      byte[] transformTable, string notes, bool isAudioEnabled, FilePlayerQuality quality)
    {
      VideoPort = videoPort;
      CameraId = cameraId;
      CameraName = cameraName;
      // Tilt orientation and quality are kept as their numeric enum values, so readers get a uint
      // and a double rather than the enum types.
      TiltOrientation = (uint)tiltOrientation;
      TriggerName = triggerName;
      StartTime = startTime;
      StopTime = stopTime;
      DewarpAttributes = dewarpAttributes;
      this.transformTable = transformTable;
      Notes = notes;
      IsAudioEnabled = isAudioEnabled;
      Quality = (double)quality;
    }

    /// <summary>
    /// The client's export also records whether the clip was exported with its overlays shown.
    /// </summary>
    public TelvonexExportAttributes(
      string videoPort, string cameraId, string cameraName, FilePlayerTiltOrientation tiltOrientation,
      string triggerName, DateTime startTime, DateTime stopTime, FilePlayerDewarpAttributes? dewarpAttributes,
      byte[] transformTable, string notes, bool isAudioEnabled, bool showOverlays, FilePlayerQuality quality)
      : this(videoPort, cameraId, cameraName, tiltOrientation, triggerName, startTime, stopTime, dewarpAttributes,
        transformTable, notes, isAudioEnabled, quality)
    {
      ShowOverlays = showOverlays;
    }

    public string VideoPort { get; }

    public string CameraId { get; }

    public string CameraName { get; }

    public uint TiltOrientation { get; }

    public string TriggerName { get; }

    public DateTime StartTime { get; }

    public DateTime StopTime { get; }

    public FilePlayerDewarpAttributes? DewarpAttributes { get; }

    public string Notes { get; }

    public bool IsAudioEnabled { get; }

    public bool ShowOverlays { get; }

    public double Quality { get;  }

    /// <summary>
    /// Returns the stored array itself rather than a copy, so any change made through the returned
    /// array is seen by every later caller.
    /// </summary>
    public byte[] GetTransformTable()
    {
      return transformTable;
    }
  }
}
