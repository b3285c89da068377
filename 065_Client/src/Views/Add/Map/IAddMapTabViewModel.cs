namespace Client.Views.Add.Map
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Logging.Private;
    using Telvonex.Core.Text;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;
    using CA.Core.Properties;
    using CA.Core.Telemetering;
    using Client.Application.Help;
    using Client.Application.Settings;
    using Client.Common;
    using Client.Common.Cache.Permission;
    using Client.Common.Cache.Views;
    using Client.Common.FileTransferring;
    using Client.Common.Telemetering;
    using Client.Common.UI.Customization;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Rules.ButtonHandling;
    using Client.Configuration.Rules.RuleHandling.Data;
    using Client.Management.Common;
    using Client.Properties;
    using Client.Tabs;
    using Client.Tabs.Settings;
    using Client.Themes.Svg;
    using Client.Views.Add.Map.Private.Overview;
    using Client.Views.Data;
    using Client.Views.Map;
    using Client.Views.Map.AuxDevices;
    using Client.Views.Map.Buttons;
    using Client.Views.Map.Cameras;
    using Client.Views.Map.Label;
    using Client.Views.Map.Status;
    using Client.Views.Map.Web;
    using Client.Views.Tab;
    using Client.Views.Tab.Hotkey;
    using Client.Views.Tab.Navigation;
    using Client.Views.Tab.Playback;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using WindowsClientApi.Common;
    using WindowsClientApi.Services.Views;
    using WindowsClientApi.Video.LiveViewLayout;

    /// <summary>
    /// What callers use of <see cref="AddMapTabViewModel"/>.
    /// </summary>
    public interface IAddMapTabViewModel : Client.Tabs.ITabViewModel
    {
        ICommand ApplyCommand { get; }

        ICommand CloseCommand { get; }

        ICommand DeleteCommand { get; }

        ICommand AddLabelCommand { get; }

        ICommand AddMapImageCommand { get; }

        string ViewName { get; set; }

        bool IsItemsSelected { get; set; }

        string SelectedItemsTitle { get; set; }

        string SelectedItemsTitleToolTip { get; set; }

        OverviewItemViewModel OverviewItemViewModel { get; set; }

        LabelMapItemViewModel AddedLabel { get; set; }

        bool IsShowingDragDropText { get; }

        bool HasMapImage { get; }

        void AddItems(IEnumerable<object> items, double? posX = null, double? posY = null, bool isDragging = false);

        bool DisplayAlreadyAddedMessageBox(string name);
    }
}
