/*
 * Restores the main tab's initial tabs once, after both the tab user settings and the permission
 * cache are ready, and keeps the full-screen state in step with the main window. OnLoaded
 * subscribes to the full-screen, settings-loaded and permission events and also tries to open tabs
 * at once. Whichever readiness signal arrives last triggers OpenInitialTabs, and
 * hasOpenedInitialTabs limits it to one run. That run either replays the saved tabs on the UI
 * thread or opens the default views, playback views and configuration. It may then show the What's
 * New splash when the client version is newer than the one recorded in settings.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.ApplicationSettings;
using Client.Application.Alarms;
using Client.Application.AlarmsAndTasks;
using Client.Application.Settings;
using Client.Application.StatusBar;
using Client.Application.WhatsNew;
using Client.Common;
using Client.Common.Cache.Permission;
using Client.Common.Reconnection;
using Client.Common.UI.Customization;
using Client.Configuration.Server.Update.SystemUpdateStatus;
using Client.Tabs.Main.FullScreen;
using Client.Tabs.Settings;

namespace Client.Tabs.Main;

public class AcsMainTabViewModel : ViewModelBase, IMainTabViewModel
{
    private readonly IDispatcherService dispatcherService;
    private readonly ITabUserSettings tabUserSettings;
    private readonly IOpenTabService openTabService;
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly IGeneralClientSettings generalClientSettings;
    private readonly ICustomizationClientSettings customizationClientSettings;
    private readonly IMainWindowFullScreenService mainWindowFullScreenService;
    private readonly IUserPermissionsCacheService userPermissionsCacheService;
    private readonly IWhatsNewSplashService whatsNewSplashService;
    private readonly IProductInformation productInformation;
    /// <summary>
    /// Set true in OnLoaded when tabs already exist, and by OpenInitialTabs itself; once true,
    /// later readiness events only log and return. OnUnloaded does not reset it.
    /// </summary>
    private bool hasOpenedInitialTabs;
    /// <summary>
    /// Panel expansion captured when entering full screen; null means there is nothing to restore
    /// on leaving.
    /// </summary>
    private bool? savedIsExpanded;

    public AcsMainTabViewModel(
        IDispatcherService dispatcherService,
        ITabUserSettings tabUserSettings,
        IOpenTabService openTabService,
        IWorkspacePanelViewModel workspacePanelViewModel,
        IAlarmCounterControlViewModel alarmCounterControlViewModel,
        IGeneralUserSettings generalUserSettings,
        IGeneralClientSettings generalClientSettings,
        ICustomizationClientSettings customizationClientSettings,
        ITabNavigationViewModel tabNavigationViewModel,
        ILicenseStatusViewModel licenseStatusViewModel,
        ILicenseInformationViewModel licenseInformationViewModel,
        ISystemUpdateStatusBarViewModel systemUpdateStatusBarViewModel,
        IRemoteAccessV2UsageStatusViewModel remoteAccessV2UsageStatusViewModel,
        IConnectionStatusViewModel connectionStatusViewModel,
        IReconnectionControlViewModel reconnectionControlViewModel,
        IMainWindowFullScreenService mainWindowFullScreenService,
        IUserPermissionsCacheService userPermissionsCacheService,
        IWhatsNewSplashService whatsNewSplashService,
        IProductInformation productInformation,
        ICertificateValidationStatusViewModel certificateValidationStatusViewModel)
    {
        this.dispatcherService = dispatcherService;
        this.tabUserSettings = tabUserSettings;
        this.openTabService = openTabService;
        this.generalUserSettings = generalUserSettings;
        this.generalClientSettings = generalClientSettings;
        this.customizationClientSettings = customizationClientSettings;
        this.mainWindowFullScreenService = mainWindowFullScreenService;
        this.userPermissionsCacheService = userPermissionsCacheService;
        this.whatsNewSplashService = whatsNewSplashService;
        this.productInformation = productInformation;
        CertificateValidationStatusViewModel = certificateValidationStatusViewModel;
        TabNavigationViewModel = tabNavigationViewModel;
        LicenseStatusViewModel = licenseStatusViewModel;
        LicenseInformationViewModel = licenseInformationViewModel;
        SystemUpdateStatusBarViewModel = systemUpdateStatusBarViewModel;
        RemoteAccessV2UsageStatusViewModel = remoteAccessV2UsageStatusViewModel;
        ConnectionStatusViewModel = connectionStatusViewModel;
        ReconnectionControlViewModel = reconnectionControlViewModel;
        AlarmCounterControlViewModel = alarmCounterControlViewModel;
        WorkspacePanelViewModel = workspacePanelViewModel;
        // Marks this navigation as the main tab navigation; set after all child view models are
        // assigned.
        TabNavigationViewModel.IsMainTabNavigation = true;
    }

    public GridLength WorkspacePanelControlHeight
    {
        // The height lives in the user settings, so the getter never reads the value passed to
        // Set; the setter writes the setting before calling Set.
        get => generalUserSettings.BottomContentHeight;
        set
        {
            generalUserSettings.BottomContentHeight = value;
            Set(value);
        }
    }

    public IAlarmCounterControlViewModel AlarmCounterControlViewModel
    {
        get => Get<IAlarmCounterControlViewModel>();
        set => Set(value);
    }

    public bool IsInFullScreen
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // The full-screen flag is forwarded to the tab navigation before the panel is handled.
            TabNavigationViewModel.IsInFullScreen = value;
            if (value)
            {
                // Trace: panel expanded, set true gives saved=true and a collapsed panel; set
                // false re-expands it and clears saved back to null.
                savedIsExpanded = WorkspacePanelViewModel.IsExpanded;
                WorkspacePanelViewModel.IsExpanded = false;
                return;
            }

            // Leaving full screen with nothing saved, as when OnLoaded assigns false at startup,
            // leaves the panel as it is.
            if (savedIsExpanded != null)
            {
                WorkspacePanelViewModel.IsExpanded = (bool)savedIsExpanded;
                savedIsExpanded = null;
            }
        }
    }

    public IWorkspacePanelViewModel WorkspacePanelViewModel
    {
        get => Get<IWorkspacePanelViewModel>();
        set => Set(value);
    }

    public ITabNavigationViewModel TabNavigationViewModel
    {
        get => Get<ITabNavigationViewModel>();
        set => Set(value);
    }

    public ILicenseInformationViewModel LicenseInformationViewModel
    {
        get => Get<ILicenseInformationViewModel>();
        set => Set(value);
    }

    public ILicenseStatusViewModel LicenseStatusViewModel
    {
        get => Get<ILicenseStatusViewModel>();
        set => Set(value);
    }

    public ISystemUpdateStatusBarViewModel SystemUpdateStatusBarViewModel
    {
        get => Get<ISystemUpdateStatusBarViewModel>();
        set => Set(value);
    }

    public IConnectionStatusViewModel ConnectionStatusViewModel
    {
        get => Get<IConnectionStatusViewModel>();
        set => Set(value);
    }

    public IRemoteAccessV2UsageStatusViewModel RemoteAccessV2UsageStatusViewModel
    {
        get => Get<IRemoteAccessV2UsageStatusViewModel>();
        set => Set(value);
    }

    public IReconnectionControlViewModel ReconnectionControlViewModel
    {
        get => Get<IReconnectionControlViewModel>();
        set => Set(value);
    }

    public ICertificateValidationStatusViewModel CertificateValidationStatusViewModel
    {
        get => Get<ICertificateValidationStatusViewModel>();
        set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        // If tabs are already present at load, initial tabs count as opened and no restore or
        // default opening happens.
        hasOpenedInitialTabs = TabNavigationViewModel.Tabs.Any();

        if (tabUserSettings.IsStartingInFullScreen)
        {
            mainWindowFullScreenService.OpenFullScreen();
        }

        // Reads the mode after the optional OpenFullScreen call and before subscribing, so the
        // initial value comes from the service rather than from a FullScreenOpened event.
        IsInFullScreen = mainWindowFullScreenService.IsFullScreenMode;
        mainWindowFullScreenService.FullScreenOpened += OnMainWindowFullScreenOpened;
        mainWindowFullScreenService.FullScreenClosed += OnMainWindowFullScreenClosed;
        tabUserSettings.SettingsLoaded += OnTabSettingsLoaded;
        userPermissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;

        // Subscriptions come first, so if settings or permissions are not ready yet, their later
        // event still triggers the opening.
        if (CanOpenInitialTabs())
        {
            OpenInitialTabs();
        }
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Removes the same four handlers added in OnLoaded; hasOpenedInitialTabs keeps its value.
        tabUserSettings.SettingsLoaded -= OnTabSettingsLoaded;
        userPermissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;
        mainWindowFullScreenService.FullScreenOpened -= OnMainWindowFullScreenOpened;
        mainWindowFullScreenService.FullScreenClosed -= OnMainWindowFullScreenClosed;
    }

    private void OpenInitialTabs()
    {
        if (hasOpenedInitialTabs)
        {
            Log.Debug("Has already opened initial tabs");
            return;
        }

        // The flag is set before any dispatch, so a second readiness event arriving before the
        // queued UI work runs is ignored.
        hasOpenedInitialTabs = true;
        Log.Debug("Opening initial tabs");
        var lastTabs = tabUserSettings.LastOpenTabs;
        if (tabUserSettings.IsRememberingLastUsedTabs && lastTabs.Any())
        {
            // Restoring runs later on the UI thread via BeginDispatchOnUIThread. In this branch
            // the splash check happens only after the tabs were opened.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // Evaluated when the dispatched work runs, not when OpenInitialTabs was called.
                bool hasExistingTabs = TabNavigationViewModel.Tabs.Any();

                // If no tab was selected, select the first tab
                if (!lastTabs.Any(t => t.IsSelected))
                {
                    // lastTabs was seen to be non-empty by the check above, so a first tab exists
                    // to mark.
                    lastTabs.FirstOrDefault()!.IsSelected = true;
                }

                foreach (var lastTab in lastTabs)
                {
                    // Keep the selection only if no tabs were already open
                    lastTab.IsSelected = !hasExistingTabs && lastTab.IsSelected;
                    // Trace: with one tab already open, every restored tab is opened with
                    // IsSelected false, so the existing selection stays. The second argument is
                    // the negation of IsRememberingLastUsedMonitors.
                    openTabService.OpenTab(lastTab, !tabUserSettings.IsRememberingLastUsedMonitors);
                }

                if (customizationClientSettings.OpenNewsDeskOnNewClientVersion)
                {
                    OpenWhatsNewSplashOnNewClientVersion();
                }
            });
        }
        else
        {
            // Default set when not remembering tabs or none are saved: views, views in playback
            // mode, then configuration, all in the main navigation's tab group.
            openTabService.OpenViews(TabNavigationViewModel.TabGroupId);
            openTabService.OpenViews(TabNavigationViewModel.TabGroupId, isPlaybackMode: true);
            openTabService.OpenConfiguration(TabNavigationViewModel.TabGroupId);

            if (customizationClientSettings.OpenNewsDeskOnNewClientVersion)
            {
                OpenWhatsNewSplashOnNewClientVersion();
            }
        }
    }

    private void OpenWhatsNewSplashOnNewClientVersion()
    {
        string currentFileVersion = productInformation.ProductVersion;
        // Compares the running product version with the version stored after the splash was last
        // shown.
        var oldFileVersion = generalClientSettings.LatestOpenedClientFileVersion;
        if (!IsNewClientVersion(currentFileVersion, oldFileVersion))
        {
            return;
        }

        // Show runs on the thread pool without being awaited, with CrashOnFaulted attached. The
        // version is recorded right after starting it, so the splash appears once per newer
        // version.
        Task.Run(whatsNewSplashService.Show).CrashOnFaulted();
        generalClientSettings.LatestOpenedClientFileVersion = currentFileVersion;
    }

    private bool IsNewClientVersion(string newFileVersion, string oldFileVersion)
    {
        // Returns true when either version fails to parse, so an unreadable stored version counts
        // as new. Only major and minor are compared: 5.2 vs 5.1 is true, 5.1 vs 5.1 false, 4.9 vs
        // 5.0 false, 6.0 vs 5.9 true.
        if (VersionParser.TryGetMajorMinorVersion(newFileVersion, out int majorNewVersion, out int minorNewVersion) &&
            VersionParser.TryGetMajorMinorVersion(oldFileVersion, out int majorOldVersion, out int minorOldVersion))
        {
            if (majorNewVersion < majorOldVersion || (majorNewVersion == majorOldVersion && minorNewVersion <= minorOldVersion))
            {
                return false; // The client version is the same or older
            }
        }

        return true; // The client is a new build
    }

    private void OnTabSettingsLoaded(object? sender, EventArgs e)
    {
        // Covers the case where settings finish loading after OnLoaded.
        if (CanOpenInitialTabs())
        {
            OpenInitialTabs();
        }
    }

    private void OnTotalPermissionsChanged(object? sender, EventArgs e)
    {
        // Permission changes can repeat; after the first opening they only reach the guard in
        // OpenInitialTabs.
        if (CanOpenInitialTabs())
        {
            OpenInitialTabs();
        }
    }

    /// <summary>
    /// Both must hold, so opening waits for whichever of the two finishes last.
    /// </summary>
    private bool CanOpenInitialTabs()
    {
        // Check if tab settings and permissions are loaded
        return tabUserSettings.IsLoaded && userPermissionsCacheService.IsPermissionsFlushed;
    }

    private void OnMainWindowFullScreenClosed(object? sender, EventArgs eventArgs)
    {
        // Driving the property runs its setter, which restores the saved panel state.
        IsInFullScreen = false;
    }

    private void OnMainWindowFullScreenOpened(object? sender, EventArgs eventArgs)
    {
        // Driving the property runs its setter, which saves and collapses the workspace panel.
        IsInFullScreen = true;
    }
}
