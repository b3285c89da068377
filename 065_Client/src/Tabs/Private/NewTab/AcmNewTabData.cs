/*
 * Builds the menu of a new tab for the AcmOnly variant. It has four entries: camera management,
 * configuration, hotkeys and logs. Each entry pairs an action that opens its tab in the given tab
 * group with a predicate that checks the user's permission for that tab, plus an icon key. IsOpen
 * is a plain notifying flag, and Items can be replaced as a whole.
 */
using System;
using System.Collections.ObjectModel;
using Telvonex.Core;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Hotkey.Settings;
using Client.Common.UI;
using Client.Properties;
using Client.Themes.Svg;
using Telvonex.Core.DependencyInjection;
using MenuItemViewModel = Client.Common.UI.MenuItemViewModel;

namespace Client.Tabs.Private.NewTab
{
    [AcmOnly]
    internal class AcmNewTabData : Notifier, INewTabData
    {
        public AcmNewTabData(Guid tabGroupId, IOpenTabService openTabService)
        {
            // The lambdas capture tabGroupId, so a menu built for one group always opens tabs into
            // that group. Camera management opens through a hotkey name, while the other entries
            // call dedicated open methods.
            Items = new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel(Resources.Workspace_CameraManagement,
                    o => openTabService.OpenTab(tabGroupId, HotkeyName.OpenDeviceManagement),
                    o => openTabService.HasPermissionsToAccess(Settings.TabIdentifier.Management),
                    IconKeys.CameraManagementIconTemplate),
                new MenuItemViewModel(Resources.NewTabItem_Configuration,
                    o => openTabService.OpenConfiguration(tabGroupId),
                    o => openTabService.HasPermissionsToAccess(Settings.TabIdentifier.Configuration),
                    IconKeys.SettingsIconTemplate),
                new MenuItemViewModel(Resources.NewTabItem_Hotkeys,
                    o => openTabService.OpenHotkeys(tabGroupId),
                    o => openTabService.HasPermissionsToAccess(Settings.TabIdentifier.Hotkeys),
                    IconKeys.HotkeyIconTemplate),
                new MenuItemViewModel(Resources.NewTabItem_Logs,
                    o => openTabService.OpenLogs(tabGroupId),
                    o => openTabService.HasPermissionsToAccess(Settings.TabIdentifier.Logs),
                    IconKeys.LogIconTemplate)
            };
        }

        public ObservableCollection<MenuItemViewModel> Items
        {
            get => Get<ObservableCollection<MenuItemViewModel>>();
            set => Set(value);
        }

        public bool IsOpen
        {
            get => Get<bool>();
            set => Set(value);
        }
    }
}
