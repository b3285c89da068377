/*
 * Workspace panel settings for the AcmOnly registration, registered as a single instance and
 * implementing both IWorkspacePanelSettings interfaces. It holds no state of its own. Each
 * property reads and writes straight through to the general user settings, so a change is seen by
 * anything else that uses those settings.
 */
using Telvonex.Core.DependencyInjection;

using Client.Application.Settings;
using Client.Application.Workspace.AlarmsAndTasks;

using JetBrains.Annotations;

namespace Client.Application.Workspace.Private.Acm
{
    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmWorkspacePanelSettings : IWorkspacePanelSettings, Workspace.AlarmsAndTasks.IWorkspacePanelSettings
    {
        private readonly IGeneralUserSettings generalUserSettings;

        public AcmWorkspacePanelSettings(IGeneralUserSettings generalUserSettings)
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
        /// Maps to the IsAdmWorkspacePanelExpanded user setting, which is separate from the
        /// IsAcsWorkspacePanelExpanded setting used by the Acs panel settings, so each keeps its
        /// own expanded state.
        /// </summary>
        public bool IsWorkspacePanelExpanded 
        {
            [UsedImplicitly]
            get => generalUserSettings.IsAdmWorkspacePanelExpanded;
            [UsedImplicitly]
            set => generalUserSettings.IsAdmWorkspacePanelExpanded = value;
        }
    }
}
