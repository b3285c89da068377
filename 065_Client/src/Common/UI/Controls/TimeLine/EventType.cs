/*
 * Kinds of recorded timeline events, from external triggers to continuous recording.
 */
namespace Client.Common.UI.Controls.TimeLine;

public enum EventType { External, FailOver, Event, Motion, Manual, Continuous, Object }
