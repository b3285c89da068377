/*
 * A navigation icon for the main window. It wraps one layout item, exposes commands that forward
 * to the shared navigation service, and keeps its selected flag in step with that service. The
 * constructor reads the service's current selection and selected group once, to set the initial
 * selected state and a tooltip naming the item and its group. Between Initialize and Uninitialize
 * it listens to the service's ViewNavigated event, so each navigation re-evaluates IsSelected by
 * comparing view frames. The context menu is rebuilt on every read, from the layout item and
 * options holding the main window, this icon and a folder lookup.
 */
namespace Client.Application.ViewNavigation.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;

    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Application.ViewNavigation.Commands;
    using Client.LiveView.Views;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.UI;
    using Client.LiveView.WorkspaceLiveView;
    using Client.Properties;
    
    public class MainWindowViewFrameIconViewModel : ViewFrameIconViewModel
    {
        private readonly IViewNavigationService viewNavigationService;

        private readonly IViewContextMenuService viewContextMenuService;

        public MainWindowViewFrameIconViewModel(LayoutItem layoutItem, Func<LayoutItem, GridIconControlViewModel> gridIconControlViewModelProvider, IViewNavigationService viewNavigationService, IViewContextMenuService viewContextMenuService)
            : base(layoutItem, gridIconControlViewModelProvider)
        {
            this.viewNavigationService = viewNavigationService;
            this.viewContextMenuService = viewContextMenuService;
            // A right press only sets IsRightClicked; nothing in this class sets it back to false.
            this.MouseRightButtonDownCommand = new RelayCommand(() => this.IsRightClicked = true);
            // The lambda captures the constructor argument, not the LayoutItem property, so
            // navigation targets the item given at construction.
            this.NavigateCommand = new RelayCommand(() => this.viewNavigationService.Navigate(layoutItem));
            // Group opening is delegated to the service's parameterless ShowGroup; this icon's own
            // item is not passed.
            this.NavigateToGroupCommand = new RelayCommand(this.viewNavigationService.ShowGroup);

            // Both sides are checked for null before comparing; otherwise IsSelected keeps the
            // base default. Object.Equals treats two null frames as equal.
            if (this.viewNavigationService.SelectedLayoutItem != null && layoutItem != null)
            {
                this.IsSelected = Object.Equals(this.viewNavigationService.SelectedLayoutItem.ViewFrame, layoutItem.ViewFrame);
            }

            // The tooltip is set only while a group is selected and its frame exists. It then puts
            // this icon's name and the group frame's name into a resource pattern, formatted for
            // the current culture.
            LayoutItem verifyItem = this.viewNavigationService.SelectedGroupLayoutItem;
            if (verifyItem?.ViewFrame != null)
            {
                this.ToolTip = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resources.Navigation_ToolTip_0_in_1,
                                    this.Name,
                                    verifyItem.ViewFrame.Name);
            }
        }

        /// <summary>
        /// Each read builds a new menu item list from this icon's layout item and fresh command
        /// options.
        /// </summary>
        public IEnumerable<MenuItemViewModelBase> ContextMenuItems
        {
            get
            {
                return this.viewContextMenuService.CreateMenuItems(this.LayoutItem, this.CreateCommandOptions());
            }
        }

        public bool IsRightClicked { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            // Subscribing here rather than in the constructor ties the handler's lifetime to
            // Initialize/Uninitialize; each Initialize must be paired with an Uninitialize or the
            // service keeps this icon alive.
            this.viewNavigationService.ViewNavigated += this.OnViewNavigated;
        }

        public override void Uninitialize()
        {
            base.Uninitialize();
            this.viewNavigationService.ViewNavigated -= this.OnViewNavigated;
        }

        private CommandOptions CreateCommandOptions()
        {
            // Without a running WPF application the options carry a null window.
            Window window = System.Windows.Application.Current == null ? null : System.Windows.Application.Current.MainWindow;
            // The folder is looked up when the delegate runs, not now. The cast yields null when
            // the frame is not a FolderViewFrame.
            return new CommandOptions(window, this, () => this.LayoutItem.ViewFrame as FolderViewFrame);
        }

        private void OnViewNavigated(object sender, Client.Application.Workspace.ViewNavigatedEventArgs viewNavigatedEventArgs)
        {
            // A navigation without a layout item clears the selection and logs it instead of
            // comparing frames.
            if (viewNavigatedEventArgs.LayoutItem == null)
            {
                this.IsSelected = false;
                Log.Info("LayoutItem does not exist.");
                return;
            }

            this.IsSelected = Object.Equals(viewNavigatedEventArgs.LayoutItem.ViewFrame, this.LayoutItem.ViewFrame);
        }
    }
}
