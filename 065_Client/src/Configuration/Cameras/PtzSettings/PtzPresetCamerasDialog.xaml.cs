/*
 * Lists the PTZ-capable cameras of the selected server, lets the user filter and sort them, and
 * opens a preset dialog for the chosen camera. InitView reads the camera cache for the selected
 * server, keeps the cameras whose capabilities report PTZ, and wraps them in a new
 * ListCollectionView; SetSorter then attaches a fresh sorter to that view. This runs when the
 * window loads and again each time the server selection view model raises ServerSelectionChanged.
 * Search text replaces the view's filter predicate, and the configure command opens a modal
 * PtzPresetDialog with a view model from the injected factory.
 */
#pragma warning disable 1591

namespace Client.Configuration.Cameras.PtzSettings
{
    using System;
    using Client.Common;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.Core.Logging;
    using Telvonex.UI;
    using Telvonex.UI.Mvvm;

    using Client.Common.Cache;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Common.UI;
    using Client.Common.UI.Controls;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Application.Settings.DialogConfiguration;

    using System.Collections.Generic;

    public partial class PtzPresetCamerasDialog
    {
        /// <summary>
        /// Resolves the view-model factory from the service locator and hands it to the injecting
        /// constructor.
        /// </summary>
        public PtzPresetCamerasDialog()
            : this(ServiceLocator.Get<Func<IPtzPresetDialogViewModel>>()) 
        {
        }

        public PtzPresetCamerasDialog(Func<IPtzPresetDialogViewModel> ptzPresetDialogViewModelProvider)
        {
            this.ptzPresetDialogViewModelProvider = ptzPresetDialogViewModelProvider;

            // The lambda supplies the default column layout: camera name, a PTZ column 53 wide,
            // and device model, each registered with true.
            this.Settings = DialogSettingsFactory.Acquire(() =>
            {
                var settings = new DialogSettings<PtzPresetCamerasDialog>();

                settings.Columns.Register("Camera", DefaultColumnWidths.CameraName, true);
                settings.Columns.Register("HasPtz", 53, true);
                settings.Columns.Register("Model", DefaultColumnWidths.DeviceModel, true);

                return settings;
            });

            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.viewService = ServiceLocator.Get<IViewService>();

            // Fields and services are set before InitializeComponent, so handlers wired in XAML
            // find them ready.
            this.InitializeComponent();
        }

        public static readonly DependencyProperty ListCollectionViewProperty = DependencyProperty.Register("ListCollectionView", typeof(CollectionView), typeof(PtzPresetCamerasDialog));

        public IDialogSettings Settings
        {
            get { return (IDialogSettings)this.GetValue(SettingsProperty); }
            set { this.SetValue(SettingsProperty, value); }
        }

        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(PtzPresetCamerasDialog));

        public CollectionView ListCollectionView
        {
            get { return (CollectionView)this.GetValue(ListCollectionViewProperty); }
            set { this.SetValue(ListCollectionViewProperty, value); }
        }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return (IServerSelectionControlViewModel)this.GetValue(ServerSelectionViewModelProperty); }
            set { this.SetValue(ServerSelectionViewModelProperty, value); }
        }

        public static readonly DependencyProperty ServerSelectionViewModelProperty = DependencyProperty.Register(
            "ServerSelectionViewModel",
            typeof(IServerSelectionControlViewModel),
            typeof(PtzPresetCamerasDialog),
            new PropertyMetadata(ServerSelectionViewModelChanged));

        private readonly Func<IPtzPresetDialogViewModel> ptzPresetDialogViewModelProvider;
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;
        private GridViewSorter sorter;

        /// <summary>
        /// Runs when ServerSelectionViewModel is assigned and subscribes this window to the new
        /// view model's selection changes; Window_Unloaded removes that subscription.
        /// </summary>
        private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var window = (PtzPresetCamerasDialog)sender;
            var serverSelection = (IServerSelectionControlViewModel)e.NewValue;
            serverSelection.ServerSelectionChanged += window.HandleServerSelectionChanged;
        }

        /// <summary>
        /// Rebuilding the view drops the previous filter, so the search box is cleared to match the
        /// now unfiltered list.
        /// </summary>
        private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            this.InitView();
            this.searchControl.Text = string.Empty;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            this.InitView();

            // Lifts the list's height limit only after the first load, so the list can then grow
            // as the window is resized.
            this.ListViewPtzSettings.MaxHeight = double.PositiveInfinity;
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if(this.ServerSelectionViewModel != null)
            {
                this.ServerSelectionViewModel.ServerSelectionChanged -= this.HandleServerSelectionChanged;
            }
        }

        /// <summary>
        /// Casts SelectedItem without a null check, so it relies on CanConfigure having confirmed a
        /// selected PTZ camera; e is never read, which lets OpenConfigure pass null.
        /// </summary>
        private void ExecuteConfigure(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Execute configure ptz");

            var camera = (CameraDO)this.ListViewPtzSettings.SelectedItem;
            if (!camera.IsEnabled)
            {
                var result = this.viewService.ShowMessageBox(this, Properties.Resources.EditConfigurationForDisabledCamera, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.No)
                {
                    Log.Info("Configure ptz presets - the camera is disabled and the user decided not to edit");
                    return;
                }
                Log.Info("Configure ptz presets - the camera is disabled but the user decided to edit anyway");
            }

            // Each call builds a new view model, so every opened preset dialog gets its own state.
            var viewModel = this.ptzPresetDialogViewModelProvider();
            viewModel.SelectedCamera = camera;

            var dlg = new PtzPresetDialog(camera)
            {
                DataContext = viewModel,
                Owner = this
            };

            // Blocks until the preset dialog closes; it is owned by this window.
            dlg.ShowDialog();
        }

        /// <summary>
        /// Enables the configure command under exactly the conditions CanConfigure checks.
        /// </summary>
        private void CanExecuteConfigure(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.CanConfigure())
            {
                e.CanExecute = true;
                return;
            }

            e.CanExecute = false;
        }

        /// <summary>
        /// Mouse shortcut that runs the same configure path as the command, but only when a
        /// configurable camera is selected.
        /// </summary>
        private void OpenConfigure(object sender, MouseButtonEventArgs e)
        {
            if (this.CanConfigure())
            {
                this.ExecuteConfigure(sender, null);
            }
        }

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Sorting list");
            // OriginalSource is passed as a header, or as null when the click did not come from a
            // GridViewColumnHeader.
            this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // The predicate reads the search text each time it is evaluated, and reassigning
            // Filter makes the view re-filter; items that are not CameraDO are always hidden.
            this.ListCollectionView.Filter = o =>
                {
                    var camera = o as CameraDO;
                    // Matches the text against both the camera name and its device model.
                    return camera != null && SearchControl.FreeTextSearch(this.searchControl.Text, new[] { camera.Name, camera.Device.Model });
                };

            CommonGuiMethods.ScrollToTop(this.ListViewPtzSettings);
        }

        /// <summary>
        /// True only when an item is selected and its capabilities report PTZ.
        /// </summary>
        private bool CanConfigure()
        {
            if (this.ListViewPtzSettings.SelectedItem == null)
            {
                return false;
            }

            return ((CameraDO)this.ListViewPtzSettings.SelectedItem).Capabilities.HasPtz;
        }

        /// <summary>
        /// A new sorter is built each time because InitView replaces the collection view it must
        /// sort.
        /// </summary>
        private void SetSorter()
        {
            this.sorter = new GridViewSorter();

            this.sorter.CollectionView = this.ListCollectionView;
            this.sorter.RegisterSortCombination(this.CameraColumn, "SortableName");
            this.sorter.RegisterSortCombination(this.ModelColumn, "Device.Model");
            // The camera column is also the secondary sort item.
            this.sorter.SetSecondaryItem(this.CameraColumn);
            // Applies an initial sort by camera name so the list opens in a defined order.
            this.sorter.PerformSort(this, this.CameraColumn);
        }

        private void InitView()
        {
            // The cache is fetched per server, so ServerSelectionViewModel must be set before the
            // window loads or the selection changes.
            var cameraCache = this.cacheService.GetCache<ICameraCache>(this.ServerSelectionViewModel.SelectedServerId);
            // ToList copies the matching cameras, so later cache changes appear only after the
            // next InitView.
            var ptzPresetAbleCameras = cameraCache.List.Where(camera => camera.Capabilities.HasPtz).ToList();

            // Setting the dependency property replaces the view bound to the list.
            this.ListCollectionView = new ListCollectionView(ptzPresetAbleCameras);

            this.SetSorter();
        }
    }
}

#pragma warning restore 1591
