using System;

namespace Client.Application.Alarms;

/// <summary>
/// Interface for shortcut key service.
/// </summary>
public interface IAlarmLogHotKeyService
{
    /// <summary>
    /// Triggered when the next alarm is selected.
    /// </summary>
    event EventHandler NextAlarmSelected;

    /// <summary>
    /// Triggered when the previous alarm is selected.
    /// </summary>
    event EventHandler PreviousAlarmSelected;

    /// <summary>
    /// Triggered when the recording is played.
    /// </summary>
    event EventHandler RecordingPlayed;

    /// <summary>
    /// Triggered when the alarm is acknowledged.
    /// </summary>
    event EventHandler AlarmAcknowledged;

    /// <summary>
    /// Triggered when the alarm is removed.
    /// </summary>
    event EventHandler AlarmRemoved;

    /// <summary>
    /// Sends a signal that selecting next alarm has been triggered.
    /// </summary>
    void SelectNextAlarm();

    /// <summary>
    /// Sends a signal that selecting previous alarm has been triggered.
    /// </summary>
    void SelectPreviousAlarm();

    /// <summary>
    /// Sends a signal that playing the alarm recording has been triggered.
    /// </summary>
    void PlayRecording();

    /// <summary>
    /// Sends a signal that acknowledging the alarm has been triggered.
    /// </summary>
    void AcknowledgeAlarm();

    /// <summary>
    /// Sends a signal that removing the alarm has been triggered.
    /// </summary>
    void RemoveAlarm();
}
