/*
 * Lists what a timeline jump can target: recordings or duration events.
 */
namespace Client.Views.Tab.Playback.Private;

public enum TimelineJumpOption
{
    Recordings,
    DurationEvents
}
