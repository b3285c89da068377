/*
 * Tab view model for event search. It puts the shared navigation base into playback mode with only
 * view navigation enabled, and it owns a side bar view model. The side bar is built through a
 * factory that receives GoToPosition, so choosing a hit moves the aggregated timeline to that
 * hit's time. When the tab is about to close, the user is asked to confirm if a search is still
 * running, and after removal the search is cancelled and its results cleared. Hotkeys are passed
 * to the base only while this tab is active and navigated to.
 */
using System;
using System.Windows;

using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

using Client.Application.Help;
using Client.Application.Hotkey;
using Client.Application.Settings;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Permission;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Tabs;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using Client.Views.Navigation;
using Client.Views.Navigation.Basic;
using Client.Views.Navigation.Hotkey;
using Client.Views.Navigation.Playback;
using Client.Views.Navigation.Tree;

namespace Client.Recordings.EventSearch.Private
{
    internal sealed class EventSearchTabViewModel : NavigationTabViewModelBase, IEventSearchTabViewModel
    {
        private readonly IViewService viewService;

        public EventSearchTabViewModel(IAggregatedTimelineViewModel aggregatedTimelineViewModel,
                                       IUserPermissionsCacheService permissionsCacheService,
                                       IBasicNavigationViewModel basicNavigationViewModel,
                                       ISidebarNavigationViewModel sidebarNavigationViewModel,
                                       IViewRootService viewRootService,
                                       IViewModelService viewModelService,
                                       Func<CameraModel, CameraItemModel> cameraItemProvider,
                                       IDispatcherService dispatcherService,
                                       IViewService viewService,
                                       Func<Action<DateTime>, IEventSearchSideBarViewModel> eventSearchSideBarViewModel,
                                       INavigationHotkeyService navigationHotkeyService,
                                       ICameraCacheService cameraCache,
                                       IViewCacheService viewCacheService,
                                       IGeneralUserSettings generalUserSettings,
                                       IBreadcrumbBarViewModel breadcrumbBarViewModel) :
            base(navigationHotkeyService, aggregatedTimelineViewModel, dispatcherService, permissionsCacheService, cameraCache, viewCacheService, basicNavigationViewModel, sidebarNavigationViewModel, viewRootService, viewModelService, cameraItemProvider, breadcrumbBarViewModel, generalUserSettings)
        {
            this.viewService = viewService;
            // The side bar only receives this callback and never the timeline itself, so all jumps
            // to a hit go through GoToPosition.
            EventSearchSideBarViewModel = eventSearchSideBarViewModel(GoToPosition);
            IconTemplateKey = IconKeys.EventSearchIconTemplate;

            IsPlaybackMode = true;

            // Of the three navigation modes, only view navigation is enabled here.
            NavigationConfiguration.IsViewNavigationEnabled = true;
            NavigationConfiguration.IsHotspotNavigationEnabled = false;
            NavigationConfiguration.IsPlaybackNavigationEnabled = false;
        }

        public override TabIdentifier Identifier => TabIdentifier.EventSearch;

        public string HelpIdentifier => "smart_search.html";

        public override string HelpTopic => "t10129947";

        public override string TelemetryName => "Event search";

        public override string AutomationId => "event_search";

        public string Name => Properties.Resources.EventSearch;

        public IEventSearchSideBarViewModel EventSearchSideBarViewModel { get; private set; }

        public override bool OnTabRemoving(bool isForced = false)
        {
            // A forced removal skips the prompt. Otherwise a running search asks for confirmation,
            // and the tab closes only if the user picks OK; in that case the base check is not
            // consulted.
            if (!isForced && EventSearchSideBarViewModel.IsSearching)
            {
                return viewService.ShowMessageBox(this, Properties.Resources.EventSearch_TabRemovingWarning, Name, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
            }

            return base.OnTabRemoving(isForced);
        }

        public override void OnTabRemoved()
        {
            base.OnTabRemoved();
            // Cancel runs before Clear so the search stops before its results are discarded; Clear
            // cancels again, which then only logs.
            EventSearchSideBarViewModel.Cancel();
            EventSearchSideBarViewModel.Clear();
        }

        protected override void OnHotKeyTriggered(object sender, HotkeyEventArgs e)
        {
            // Hotkeys are ignored unless this tab is both active and navigated to, so only the
            // visible tab reacts to them.
            if (!IsActive || !IsNavigatedTo)
            {
                return;
            }

            base.OnHotKeyTriggered(sender, e);
        }

        private void GoToPosition(DateTime dateTime)
        {
            // Receives the hit's UTC occurrence time unchanged from the side bar.
            AggregatedTimelineViewModel.GoToPosition(dateTime);
        }
    }
}
