/*
 * Contract every tab implements: identity (TabId, TabGroupId, Identifier), display, automation and
 * telemetry names, drag and state flags, and lifecycle hooks. The add and remove hooks each come
 * as a synchronous and an async pair. GetTabInfo and ApplyTabInfo turn the tab's state into a
 * TabInfo and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Application.Help;
using Client.Common.UI;
using Client.Tabs.Settings;
using WindowsClientApi.Common;

namespace Client.Tabs
{
    public interface ITabViewModel : IViewModelBase, INotifyPropertyChanged, IHelpTopic
    {
        string Name { get; }
        string TelemetryName { get; }
        string TelemetryTabName { get; }
        string TelemetryMetaInfo { get; set; }
        string AutomationId { get; }
        DateTime CreatedTime { get; }

        Guid TabId { get; set; }

        Guid TabGroupId { get; set; }
        IList<MenuItemViewModel> HeaderMenuItems { get; }

        TabIdentifier Identifier { get; }
        ProductionStatus ProductionStatus { get; }

        bool IsDraggable { get; }
        bool IsDraggableToMonitor { get; }

        bool IsNavigatedTo { get; set; }
        bool IsActive { get; set; }
        bool IsFullScreenMode { get; set; }

        bool AutoNavigate { get; set; }


        /// <summary>
        /// The name of key for IconTemplate which is defined as resources in TabNavigationItem.xaml.
        /// If null, default value will be used for IconTemplate.
        /// </summary>
        string IconTemplateKey { get; }

        void OnNavigatedTo();

        void OnNavigatedFrom();

        void OnTabAdded();

        Task OnTabAddedAsync();

        /// <summary>
        /// Both removing hooks return a bool, and their isForced defaults to false, matching
        /// ITabService.RemoveTab and RemoveTabAsync.
        /// </summary>
        bool OnTabRemoving(bool isForced = false);

        Task<bool> OnTabRemovingAsync(bool isForced = false);

        void OnTabRemoved();

        TabInfo GetTabInfo();

        void ApplyTabInfo(TabInfo info);
    }
}
