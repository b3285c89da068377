/*
 * Workspace panel settings for the AcsOnly registration, registered as a single instance and
 * implementing both IWorkspacePanelSettings interfaces. It keeps no state of its own, and both
 * properties pass straight through to the general user settings.
 */
using Telvonex.Core.DependencyInjection;

using Client.Application.Settings;
using Client.Application.Workspace.AlarmsAndTasks;

using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Acs
{
    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsWorkspacePanelSettings : IWorkspacePanelSettings, Workspace.AlarmsAndTasks.IWorkspacePanelSettings
    {
        private readonly IGeneralUserSettings generalUserSettings;

        public AcsWorkspacePanelSettings(IGeneralUserSettings generalUserSettings)
        {
            this.generalUserSettings = generalUserSettings;
        }

        /// <summary>
        /// Gets or sets the index of the selected tab of the workspace panel.
        /// 0: alarm tab
        /// 1: tasks tab
        /// </summary>
        public int SelectedWorkspacePanelTabIndex
        {
            [UsedImplicitly]
            get => generalUserSettings.SelectedWorkspacePanelTabIndex;
            [UsedImplicitly]
            set => generalUserSettings.SelectedWorkspacePanelTabIndex = value;
        }

        /// <summary>
        /// Uses the IsAcsWorkspacePanelExpanded setting. The selected tab index, by contrast, is
        /// the same user setting that the Acm panel settings use, so the expanded state is kept per
        /// registration while the tab is shared.
        /// </summary>
        public bool IsWorkspacePanelExpanded
        {
            [UsedImplicitly]
            get => generalUserSettings.IsAcsWorkspacePanelExpanded;
            [UsedImplicitly]
            set => generalUserSettings.IsAcsWorkspacePanelExpanded = value;
        }
    }
}
