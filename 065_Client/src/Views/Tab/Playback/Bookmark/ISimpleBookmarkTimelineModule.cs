using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback.Bookmark;

/// <summary>
/// The plain bookmark timeline module, <see cref="SimpleBookmarkTimelineModule"/>.
/// </summary>
internal interface ISimpleBookmarkTimelineModule : ITimelineModule
{
}
