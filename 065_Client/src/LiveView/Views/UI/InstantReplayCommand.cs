using Client.Application.ViewNavigation;
using Client.Application.Workspace;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// Instant replay of a camera view frame in this generation of the live view, whose frames have no replay mode of
    /// their own: as the quick search, it navigates to the frame and selects the recordings workspace, where the
    /// camera's latest recording plays (the caller lets only a recording camera be replayed).
    /// </summary>
    public class InstantReplayCommand : QuickSearchCommand
    {
        public InstantReplayCommand(IViewNavigationService viewNavigationService, ISelectedWorkspaceService selectedWorkspaceService)
            : base(viewNavigationService, selectedWorkspaceService)
        {
        }
    }
}
