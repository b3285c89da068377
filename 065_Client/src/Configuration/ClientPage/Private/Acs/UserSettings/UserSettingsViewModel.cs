/*
 * Backs the user settings configuration item. It exposes the tab and general user settings objects
 * for the view to bind to directly, plus a fixed list of navigation item choices with their
 * captions. It is available to every user, and its filterable objects include navigation,
 * notification, snapshot, startup, sound and feature captions.
 */
using System;
using System.Collections.Generic;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using Client.Tabs.Settings;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.ClientPage.Private.Acs.UserSettings
{
    public class UserSettingsViewModel : ClientConfigurationItemBase
    {
        public UserSettingsViewModel(
            ITabUserSettings tabUserSettings,
            IGeneralUserSettings generalUserSettings,
            Telvonex.UI.Mvvm.IViewService viewService)
            : base(viewService)
        {
            // Both settings objects are exposed so the view binds to their members directly.
            TabUserSettings = tabUserSettings;
            GeneralUserSettings = generalUserSettings;
            // Four fixed choices, each an enum value paired with its caption, offered in the order
            // listed here.
            NavigationItemTypes = new List<Tuple<NavigationItemType, string>>
            {
                new Tuple<NavigationItemType, string>(NavigationItemType.ViewsAndCamerasAndDashboards, Resources.ClientCustomizeViewModel_ViewsAndCamerasAndDashboards),
                new Tuple<NavigationItemType, string>(NavigationItemType.Views, Resources.ClientCustomizeViewModel_Views),
                new Tuple<NavigationItemType, string>(NavigationItemType.Cameras, Resources.ClientCustomizeViewModel_Cameras),
                new Tuple<NavigationItemType, string>(NavigationItemType.Dashboards, Resources.ClientCustomizeViewModel_Dashboards)
            };
        }

        public override string HelpTopic
        {
            get { return "user-settings"; }
        }

        public override string AutomationId
        {
            get { return "user_settings_config_item"; }
        }

        public override string TelemetryName
        {
            get { return UserInteractionTelemetryResources.UserSettings; }
        }

        public override string Title
        {
            get { return Resources.UserSettings; }
        }

        public override string ToolTip
        {
            get { return Resources.Configuration_UserSettings_ToolTip; }
        }

        public override ConfigureItemId NavigationId
        {
            get { return ConfigureItemId.UserSettings; }
        }

        public ITabUserSettings TabUserSettings
        {
            get { return Get<ITabUserSettings>(); }
            set { Set(value); }
        }

        public IGeneralUserSettings GeneralUserSettings
        {
            get { return Get<IGeneralUserSettings>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Get-only, so the list built in the constructor is the only one.
        /// </summary>
        public IEnumerable<Tuple<NavigationItemType, string>> NavigationItemTypes { get; }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Every user can open this item.
            return true;
        }

        public override object[] GetFilterableObjects()
        {
            // Title, tooltip, group and the page's section captions are returned as the item's
            // filterable objects.
            return new List<object>
            {
                Title,
                ToolTip,
                Group,
                Resources.ClientCustomizeViewModel_NavigationSystem,
                Resources.ClientCustomizeViewModel_Notifications,
                Resources.ClientCustomizeViewModel_Snapshot,
                Resources.ClientCustomizeViewModel_Startup,
                Resources.ClientCustomizeViewModel_SoundOnAlarm,
                Resources.ClientCustomizeViewModel_SoundOnIncomingCall,
                Resources.ClientCustomizeViewModel_Features
            }.ToArray();
        }
    }
}
