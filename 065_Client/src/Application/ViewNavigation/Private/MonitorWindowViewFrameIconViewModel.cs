/*
 * A navigation icon for a monitor window that routes its commands to the monitor navigation
 * service carried in its parameter object. It takes its initial selected state and a group tooltip
 * from that service at construction. It then follows later selection changes through the service's
 * ViewNavigated event, between Initialize and Uninitialize. The service builds these icons through
 * a factory and initializes only the ones it lists, so only listed icons keep tracking the
 * selection.
 */
namespace Client.Application.ViewNavigation.Private
{
    using System;
    using System.Globalization;

    using Telvonex.UI.Mvvm;

    using Client.Application.Workspace;
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView;
    using Client.Properties;
    
    public class MonitorWindowViewFrameIconViewModel : ViewFrameIconViewModel
    {
        private readonly IMonitorViewNavigationService monitorViewNavigationService;
        
        public MonitorWindowViewFrameIconViewModel(MonitorParams monitorNavigationServiceParams, Func<LayoutItem, GridIconControlViewModel> gridIconControlViewModelProvider)
            : base(monitorNavigationServiceParams.LayoutItem, gridIconControlViewModelProvider)
        {
            this.monitorViewNavigationService = monitorNavigationServiceParams.MonitorViewNavigationService;
            // Unlike the main window icon, this command reads the LayoutItem property at the time
            // it runs.
            this.NavigateCommand = new RelayCommand(() => this.monitorViewNavigationService.Navigate(this.LayoutItem));
            // The service's ShowGroup acts on its selected item, so this opens the group of
            // whatever is selected when the command runs.
            this.NavigateToGroupCommand = new RelayCommand(this.monitorViewNavigationService.ShowGroup);
            // Set once from the service's selection at construction. Icons built during a cache
            // rebuild, which raises no event, still show the right state this way.
            if (this.monitorViewNavigationService.SelectedLayoutItem != null)
            {
                this.IsSelected = Object.Equals(this.monitorViewNavigationService.SelectedLayoutItem.ViewFrame, monitorNavigationServiceParams.LayoutItem.ViewFrame);
            }

            // The tooltip appears only while a group is selected. It places this icon's name and
            // the group's name in a resource pattern formatted for the current culture.
            LayoutItem verifyItem = this.monitorViewNavigationService.SelectedGroupLayoutItem;
            // The group's ViewFrame is checked for null, as in the main window icon.
            if (verifyItem != null && verifyItem.ViewFrame != null)
            {
                this.ToolTip = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resources.Navigation_ToolTip_0_in_1,
                                    this.Name,
                                    verifyItem.ViewFrame.Name);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // The handler holds this icon in the service's event until Uninitialize; ClearViews
            // calls Uninitialize for every icon it drops.
            this.monitorViewNavigationService.ViewNavigated += this.OnViewNavigated;
        }

        public override void Uninitialize()
        {
            base.Uninitialize();
            this.monitorViewNavigationService.ViewNavigated -= this.OnViewNavigated;
        }

        private void OnViewNavigated(object sender, ViewNavigatedEventArgs viewNavigatedEventArgs)
        {
            // An event without an item clears the selection, as happens when UpdateSelection
            // receives null.
            if (viewNavigatedEventArgs.LayoutItem == null)
            {
                this.IsSelected = false;
                return;
            }

            this.IsSelected = Object.Equals(viewNavigatedEventArgs.LayoutItem.ViewFrame, this.LayoutItem.ViewFrame);
        }
    }
}
