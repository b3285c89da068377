namespace Client.Views.Add.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentCollection;
    using Telvonex.UI.Mvvm.Validation;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;
    using Client.Application.Settings;
    using Client.Common;
    using Client.Common.Cache.Permission;
    using Client.Common.Cache.Views;
    using Client.Common.Telemetering;
    using Client.Common.UI.Customization;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Cameras.ViewSettings;
    using Client.Properties;
    using Client.Tabs;
    using Client.Tabs.Settings;
    using Client.Themes.Svg;
    using Client.Views.Add.Private;
    using Client.Views.Data;
    using Client.Views.Grid;
    using Client.Views.HotSpot;
    using Client.Views.Status;
    using Client.Views.Tab;
    using Client.Views.Tab.Hotkey;
    using Client.Views.Tab.Navigation;
    using Client.Views.Tab.Playback;
    using WindowsClientApi.Services.Views;

    /// <summary>
    /// What callers use of <see cref="AddGridTabViewModel"/>.
    /// </summary>
    public interface IAddGridTabViewModel : Client.Tabs.ITabViewModel
    {
        IConcurrentObservableCollection<GridConfigurationViewModel> Templates { get; }

        int MinimumCellCountLimit { get; }

        int MaximumCellCountLimit { get; }

        int DefaultCellCount { get; }

        int MinimumCountdownLimit { get; }

        int MaximumCountdownLimit { get; }

        int DefaultCountdownValue { get; }

        int CountdownVisibilityLimit { get; }

        ICommand ApplyCommand { get; }

        ICommand CloseCommand { get; }

        ICommand DeleteCommand { get; }

        ICommand SetHotspotCommand { get; }

        ICommand RemoveHotspotCommand { get; }

        ICommand AddHotspotCommand { get; }

        ICommand SetDynamicHotspotCommand { get; }

        ICommand AddDynamicHotspotCommand { get; }

        bool IsHotspotAdded { get; set; }

        bool IsDynamicHotspot { get; set; }

        int? MinimumCellCount { get; set; }

        int? MaximumCellCount { get; set; }

        int? CountdownRemoveView { get; set; }

        int? CountdownVisibility { get; set; }

        bool MuteIncomingAudio { get; set; }

        bool AllowManualClickNavigation { get; set; }

        bool AllowHotkeyNavigation { get; set; }

        GridConfigurationViewModel SelectedTemplate { get; set; }

        bool IsShowingHelpText { get; }

        Size RequestedSize { get; set; }

        string ViewName { get; set; }

        DigitalPreset DigitalPtzPreset { get; set; }

        bool IsDigitalPtzPresetEnabled { get; set; }

        IConcurrentObservableCollection<DigitalPreset> DigitalPtzPresets { get; set; }

        bool IsItemsSelected { get; set; }

        string SelectedItemsTitle { get; set; }

        string SelectedItemsTitleToolTip { get; set; }

        void AddItems(IEnumerable<object> items);
    }
}
