/*
 * Reads and writes the pinned flyout for each workspace and the stored width for each flyout,
 * keyed by FlyoutId.
 */
namespace Client.Common.Flyout.Private
{
    using Client.Application.Workspace;

    public interface IFlyoutSettingsService
    {
        FlyoutId GetPinnedFlyoutId(WorkspaceIdentifier workspace);
        
        void SetPinnedFlyout(WorkspaceIdentifier workspace, FlyoutId flyouId);

        double GetFlyoutWidth(FlyoutId flyoutId);

        void SetFlyoutWidth(FlyoutId flyoutId, double width);
    }
}
