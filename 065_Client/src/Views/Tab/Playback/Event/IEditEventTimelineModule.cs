namespace Client.Views.Tab.Playback.Event
{
    using Client.Common.UI.Controls.TimeLine;

    /// <summary>
    /// What callers use of <see cref="EditEventTimelineModule"/>: a timeline module (the playback control registers it
    /// with the timeline like the bookmark and export modules).
    /// </summary>
    public interface IEditEventTimelineModule : ITimelineModule
    {
    }
}
