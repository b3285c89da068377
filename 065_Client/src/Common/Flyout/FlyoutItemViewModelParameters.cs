/*
 * Holds the settings that FlyoutItemViewModel copies in its constructor to build one flyout entry.
 * The short constructor sets only name, tooltip, telemetry name and content. That leaves Id at its
 * default, AssociatedWorkspace null and the three flags false. The workspace constructor chains to
 * it and fills in the rest.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;

namespace Client.Common.Flyout
{
    public class FlyoutItemViewModelParameters
    {
        public FlyoutItemViewModelParameters(
            string name,
            string tooltip,
            string telemetryName,
            IViewModelBase flyoutContentViewModel)
        {
            this.Name = name;
            this.Tooltip = tooltip;
            this.TelemetryName = telemetryName;
            this.FlyoutContentViewModel = flyoutContentViewModel;
        }

        /// <summary>
        /// A flyout of one workspace; the telemetry name is the flyout id's name.
        /// </summary>
        public FlyoutItemViewModelParameters(
            FlyoutId id,
            string name,
            string tooltip,
            IWorkspaceControlViewModel associatedWorkspace,
            IViewModelBase flyoutContentViewModel,
            bool isResizingToLeft,
            bool isAlwaysPinnedWhenSelected,
            bool isPinned)
            : this(name, tooltip, id.ToString(), flyoutContentViewModel)
        {
            this.Id = id;
            this.AssociatedWorkspace = associatedWorkspace;
            this.IsResizingToLeft = isResizingToLeft;
            this.IsAlwaysPinnedWhenSelected = isAlwaysPinnedWhenSelected;
            this.IsPinned = isPinned;
        }

        public FlyoutId Id { get; }

        public string Name { get; }

        /// <summary>
        /// Tooltip and TelemetryName can still be changed after construction; all other members are
        /// fixed once built.
        /// </summary>
        public string Tooltip { get; set; }

        public string TelemetryName { get; set; }

        public IViewModelBase FlyoutContentViewModel { get; }

        /// <summary>
        /// Null when the short constructor is used, and FlyoutItemViewModel then treats the flyout
        /// as belonging to whichever workspace is selected.
        /// </summary>
        public IWorkspaceControlViewModel AssociatedWorkspace { get; }

        public bool IsResizingToLeft { get; }

        public bool IsAlwaysPinnedWhenSelected { get; }

        public bool IsPinned { get; }
    }
}
