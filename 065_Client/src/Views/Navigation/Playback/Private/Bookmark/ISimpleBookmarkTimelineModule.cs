namespace Client.Views.Navigation.Playback.Private.Bookmark
{
    using Client.Common.UI.Controls.TimeLine;

    /// <summary>
    /// The plain bookmark timeline module, <see cref="SimpleBookmarkTimelineModule"/>.
    /// </summary>
    internal interface ISimpleBookmarkTimelineModule : ITimelineModule
    {
    }
}
