namespace Client.Configuration.Cameras.ViewSettings
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Common.Cameras.Data;
    using Client.Common.DragAndDrop;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Rules.ButtonHandling;
    using Client.Configuration.Rules.ManualTriggerWizard;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView;
    using Client.Management.Common.Devices;
    using Client.Properties;
    using Client.Configuration.Rules.RuleHandling.Data;
    using ButtonMapBinding = Client.Configuration.Rules.ButtonHandling.ButtonMapBinding;
    using LayoutItem = Client.LiveView.Views.Data.LayoutItem;

    /// <summary>
    /// What callers use of <see cref="MapViewFrameDialogViewModel"/>.
    /// </summary>
    public interface IMapViewFrameDialogViewModel : IDialogViewModelBase
    {
        IViewSelectionControlViewModel ViewSelectionControlViewModel { get; }

        ObservableCollection<MapItemControlViewModelBase> MapItems { get; }

        ICommand ImportMapCommand { get; }

        ICommand DeleteMapCommand { get; }

        ICommand RemoveViewCommand { get; }

        ICommand DropViewFrameCommand { get; }

        ICommand DropCameraCommand { get; }

        ICommand DropAuxDeviceCommand { get; }

        ICommand ItemDoubleClickedCommand { get; }

        MapItemControlViewModelBase SelectedMapItem { get; set; }

        MapViewFrame MapViewFrame { get; }

        Uri ImageSourceUri { get; set; }

        string Name { get; set; }

        string Title { get; set; }

        bool AllowDrop { get; }

        bool IsOkButtonEnabled { get; }

        ButtonMapBindingUpdate ButtonMapBindingUpdate { get; }
    }
}
