/*
 * Shows one server's cameras in a sortable, searchable list and lets the user start the setup
 * wizard, edit selected cameras or remove them. InitView builds the filtered collection view for
 * the server picked in the server selection view model, wires the sorter and subscribes to the
 * camera cache. A change of server rebuilds the view the same way. Cache changes and
 * permission-cache flushes re-query command availability, and cache changes also recompute the
 * installed-camera license figure shown next to the licensed count. Window_Loaded must run
 * InitView before the permission cache is hooked, and Window_Unloaded releases the subscriptions.
 */
using Client.Common;
#region

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Cameras.SetupWizard;
using Client.Configuration.GeneralTab;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using MessageBox = Telvonex.UI.MessageBox;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

#endregion

namespace Client.Configuration.Cameras.CameraConfiguration
{
    public partial class ListCamerasDialog
    {
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register(
                "Settings", typeof (IDialogSettings), typeof (ListCamerasDialog));

        public static readonly DependencyProperty CameraCollectionViewProperty =
            DependencyProperty.Register(
                "CameraCollectionView", typeof (CollectionView), typeof (ListCamerasDialog));

        /// <summary>
        /// Backs the CameraCache property, registered under the name "CameraCache"; InitView stores
        /// the current server's camera cache here.
        /// </summary>
        public static readonly DependencyProperty CameraCountProperty =
            DependencyProperty.Register(
                "CameraCache", typeof (ICameraCache), typeof (ListCamerasDialog));

        public static readonly DependencyProperty InstalledCamerasLicenseCountProperty =
            DependencyProperty.Register(
                "InstalledCamerasLicenseCount", typeof (int), typeof (ListCamerasDialog));

        public static readonly DependencyProperty LicensedCameraCountProperty =
            DependencyProperty.Register(
                "LicensedCameraCount", typeof(int), typeof(ListCamerasDialog));
        
        /// <summary>
        /// The change callback subscribes the dialog to the new view model's server-change event,
        /// so assigning this property is what makes server switches rebuild the list.
        /// </summary>
        public static readonly DependencyProperty ServerSelectionViewModelProperty =
            DependencyProperty.Register(
                "ServerSelectionViewModel", 
                typeof(IServerSelectionControlViewModel), 
                typeof(ListCamerasDialog),
                new PropertyMetadata(ServerSelectionViewModelChanged));

        /// <summary>
        /// Shows dialogs and message boxes with this window as owner.
        /// </summary>
        private readonly IViewService viewService;
        /// <summary>
        /// Resolves per-server caches (cameras, user permissions, license status) by ServerId.
        /// </summary>
        private readonly ICacheService cacheService;
        /// <summary>
        /// Builds the setup wizard view model from its parameters; it is not null-checked, unlike
        /// the other two dependencies.
        /// </summary>
        private readonly Func<ISetupWizardDialogParameters, ISetupWizardDialogViewModel> wizardDialogProvider; 

        /// <summary>
        /// Recreated on every InitView, because it is bound to the CameraCollectionView built
        /// there.
        /// </summary>
        private GridViewSorter sorter;
        /// <summary>
        /// Fetched in Window_Loaded for the server selected at that moment, and not replaced when
        /// the server changes later.
        /// </summary>
        private IUserPermissionCache userPermissionCache;

        /// <summary>
        ///     Initializes a new instance of the <see cref="ListCamerasDialog" /> class.
        /// </summary>
        public ListCamerasDialog(IViewService viewService, ICacheService cacheService, 
            Func<ISetupWizardDialogParameters, ISetupWizardDialogViewModel> wizardDialogProvider)
        {
            Parameter.RequiresNotNull(viewService, "viewService");
            Parameter.RequiresNotNull(cacheService, "cacheService");
            this.viewService = viewService;
            this.cacheService = cacheService;
            this.wizardDialogProvider = wizardDialogProvider;

            // Add default column widths
            Settings = DialogSettingsFactory.Acquire(() =>
                    {
                        var settings = new DialogSettings<ListCamerasDialog>();
                        settings.Columns.Register("Name", DefaultColumnWidths.CameraName);
                        settings.Columns.Register("Address", DefaultColumnWidths.DeviceAddress);
                        settings.Columns.Register("Port", DefaultColumnWidths.DevicePort);
                        settings.Columns.Register("Model", DefaultColumnWidths.DeviceModel);
                        settings.Columns.Register("VideoSource", DefaultColumnWidths.CameraVideoSource);
                        settings.Columns.Register("SerialNumber", DefaultColumnWidths.DeviceSerialNumber);
                        return settings;
                    }
                );

            InitializeComponent();
        }

        /// <summary>
        /// Resolves all three dependencies from the service locator, for use when the dialog is
        /// created without injection.
        /// </summary>
        public ListCamerasDialog() : this(ServiceLocator.Get<IViewService>(), 
            ServiceLocator.Get<ICacheService>(),
            ServiceLocator.Get<Func<ISetupWizardDialogParameters, ISetupWizardDialogViewModel>>())
        {
        }

        public IDialogSettings Settings
        {
            get { return (IDialogSettings) GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        public CollectionView CameraCollectionView
        {
            get { return (CollectionView) GetValue(CameraCollectionViewProperty); }
            set { SetValue(CameraCollectionViewProperty, value); }
        }

        public ICameraCache CameraCache
        {
            get { return (ICameraCache) GetValue(CameraCountProperty); }
            set { SetValue(CameraCountProperty, value); }
        }

        public int InstalledCamerasLicenseCount
        {
            get { return (int)GetValue(InstalledCamerasLicenseCountProperty); }
            set { SetValue(InstalledCamerasLicenseCountProperty, value); }
        }

        public int LicensedCameraCount
        {
            get { return (int)GetValue(LicensedCameraCountProperty); }
            set { SetValue(LicensedCameraCountProperty, value); }
        }

        /// <summary>
        /// Cast runs lazily, so each enumeration reads the list's current selection.
        /// </summary>
        public IEnumerable<CameraDO> SelectedCameras
        {
            get { return ListViewCameras.SelectedItems.Cast<CameraDO>(); }
        }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return (IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty); }
            set { SetValue(ServerSelectionViewModelProperty, value); }
        }

        private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only called for this class, because the property is registered with
            // ListCamerasDialog as owner.
            ListCamerasDialog _this = (ListCamerasDialog)sender;
            IServerSelectionControlViewModel newValue = (IServerSelectionControlViewModel)e.NewValue;
            // Only the new value is subscribed; the handler does not touch e.OldValue.
            newValue.ServerSelectionChanged += _this.HandleServerSelectionChanged;
        }

        private void HandleServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Rebuilds the list for the newly selected server before the search text is cleared.
            InitView();
            this.searchControl.Text = string.Empty;
        }

        private void CameraCacheChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Makes WPF re-run the CanExecute handlers, such as CanExecuteAtLeastOne, after
            // cameras are added, removed or changed.
            CommandManager.InvalidateRequerySuggested();
            InstalledCamerasLicenseCount = CalculateInstalledCamerasThatRequireLicense();
        }

        #region EVENT HANDLERS

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);
            // Reads ServerSelectionViewModel.SelectedServerId, so the view model must be set
            // before the window loads.
            InitView();

            // Lifts any height limit on the list after the initial layout has been set up.
            this.ListViewCameras.MaxHeight = double.PositiveInfinity;

            ServerId serverId = ServerSelectionViewModel.SelectedServerId;
            this.userPermissionCache = this.cacheService.GetCache<IUserPermissionCache>(serverId);
            // Permission flushes can change which commands apply, so they trigger a command
            // requery.
            this.userPermissionCache.FlushPerformed += HandleUserPermissionsChanged;

            InstalledCamerasLicenseCount = CalculateInstalledCamerasThatRequireLicense();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ServerSelectionViewModel != null)
            {
                ServerSelectionViewModel.ServerSelectionChanged -= HandleServerSelectionChanged;
            }

            // CameraCache is null if InitView never ran.
            if (CameraCache != null && CameraCache.List != null)

            {
                CameraCache.List.CollectionChanged -= CameraCacheChanged;
            }

            this.userPermissionCache.FlushPerformed -= HandleUserPermissionsChanged;
        }

        /// <summary>
        ///     Initializes the camera list.
        /// </summary>
        private void InitView()
        {
            // Builds the list from the cache of the currently selected server.
            ServerId serverId = ServerSelectionViewModel.SelectedServerId;
            ICameraCache cameraCountCache = cacheService.GetCache<ICameraCache>(serverId);
            // The filter hides entries that are not CameraDO and cameras the user has no access
            // to. A camera whose UserPrivileges.HasAccess is false stays in the cache and counts
            // toward the license figure, but is not listed.
            CameraCollectionView = new ListCollectionView(cameraCountCache.List)
            {
                Filter = o =>
                {
                    var camera = o as CameraDO;
                    if (camera != null && camera.UserPrivileges.HasAccess)
                    {
                        return true;
                    }

                    return false;
                }
            };

            // The sorter must be rebuilt after the view is replaced, because it holds a reference
            // to the view.
            SetSorter();

            // Unsubscribes from the previous server's cache before switching, so that a cache no
            // longer shown cannot change the license count.
            if (CameraCache != null && CameraCache.List != null)

            {
                CameraCache.List.CollectionChanged -= CameraCacheChanged;
            }

            CameraCache = cameraCountCache;
            cameraCountCache.List.CollectionChanged += CameraCacheChanged;

            IAcsUserPermissionCache licenseCache = cacheService.GetCache<IAcsUserPermissionCache>(serverId);
            // The licensed count comes from the permission cache's license status, not from the
            // camera list.
            LicensedCameraCount = licenseCache.LicenseStatus.LicensedCameraCount;
            // Recalculated here because CameraCache was just replaced and the handler only fires
            // on later changes.
            InstalledCamerasLicenseCount = CalculateInstalledCamerasThatRequireLicense();
        }

        private void SetSorter()
        {
            sorter = new GridViewSorter();
            sorter.CollectionView = CameraCollectionView;
            // Each column header is mapped to a property path on CameraDO. The Address, Port,
            // Model and SerialNumber paths go through Device.
            sorter.RegisterSortCombination(NameColumn, "SortableName");
            sorter.RegisterSortCombination(AddressColumn, "Device.Address");
            sorter.RegisterSortCombination(PortColumn, "Device.Port");
            sorter.RegisterSortCombination(ModelColumn, "Device.Model");
            sorter.RegisterSortCombination(VideoSourceColumn, "VideoSource");
            sorter.RegisterSortCombination(SerialNumberColumn, "Device.SerialNumber");
            // Name is the secondary sort key, so rows with equal primary values keep a stable
            // order by name.
            sorter.SetSecondaryItem(NameColumn);
            // Sorts by name at start and then selects the first row, so the edit and remove
            // commands have a target.
            sorter.PerformSort(this, NameColumn);
            ListViewCameras.SelectedIndex = 0;
        }

        private void HandleUserPermissionsChanged(object sender, EventArgs e)
        {
            // Dispatcher.Invoke runs the requery on the dialog's thread, whatever thread raised
            // the flush event.
            Dispatcher.Invoke(CommandManager.InvalidateRequerySuggested, DispatcherPriority.DataBind);
        }

        private void ExecuteStartWizard(object sender, ExecutedRoutedEventArgs e)
        {
            // The wizard is opened for the server currently selected, not the one active when the
            // window loaded.
            var parameters = new SetupWizardDialogParameters(ServerSelectionViewModel.SelectedServerId);
            var viewModel = wizardDialogProvider(parameters);
            viewService.ShowDialog<SetupWizardDialog>(this, viewModel);
        }
        
        private void ExecuteEditCamera(object sender, ExecutedRoutedEventArgs e)
        {
            // This is reached from a command, so the selection is checked before OnEdit, whose
            // async part asserts that at least one camera is selected.
            if (ListViewCameras.SelectedItems.Count > 0)
            {
                OnEdit(ListViewCameras, null);
            }
        }

        private void ExecuteRemoveCamera(object sender, ExecutedRoutedEventArgs e)
        {
            var removeCameras = new ConfigureCameras();
            // Only cameras whose MaintenanceStatus is None are sent for deletion.
            IList<CameraDO> selectedCameras = SelectedCameras.Where(c => c.Device.MaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.None).ToList();

            string msg = Resources.ListCamerasDialog_Delete_Confirm +
                         Environment.NewLine + Resources.DoProceed;

            // The default button is No, so pressing Enter does not delete.
            if (viewService.ShowMessageBox(this, msg, Resources.RemoveCameras,
                                    MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No) 
                            == MessageBoxResult.Yes)
            {
                // The delete is not awaited. FailOnFaulted handles a faulted task, and the list
                // updates through the cache's CollectionChanged.
                removeCameras.DeleteAsync(this, ServerSelectionViewModel.SelectedServerId,
                                    DtoDOConverter.ConvertToCameraDtoList(selectedCameras)).FailOnFaulted();
            }
        }

        private void CanExecuteAtLeastOne(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enables edit and remove only if there is a selection and every selected camera has
            // MaintenanceStatus None. One camera in maintenance disables the command for the whole
            // selection.
            e.CanExecute = SelectedCameras.Any() && SelectedCameras.All(c => c.Device.MaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.None);
            e.Handled = true;
        }
        
        private int CalculateInstalledCamerasThatRequireLicense()
        {
            // Counts cameras across the whole cache, including ones the access filter hides.
            // Example: A has 1 source and 1 view (counts 1 here). B and C each have 1 source and 2
            // views and share a serial number (together 1 in the third query). D has 4 sources and
            // 1 view (1 in the second query). The total is 3.
            IEnumerable<CameraDO> singleCamerasWithMultipleViews = CameraCache.List.Where(camera => camera.Device.VideoSourceCount == 1 && camera.Device.ViewCount == 1);
            IEnumerable<CameraDO> multiChannelCamerasWithSingleViews = CameraCache.List.Where(camera => camera.Device.VideoSourceCount > 1 && camera.Device.ViewCount >= 1);
            // Cameras with one source and several views are counted once per distinct serial
            // number, not once per list entry.
            IEnumerable<string> serialNumbersOfCamerasWithMultipleViews = CameraCache.List.Where(camera => camera.Device.VideoSourceCount == 1 && camera.Device.ViewCount > 1).Select(camera => camera.Device.SerialNumber);

            // A camera with ViewCount 0 matches none of the three queries and is not counted.
            return singleCamerasWithMultipleViews.Count() + multiChannelCamerasWithSingleViews.Count() + serialNumbersOfCamerasWithMultipleViews.Distinct().Count();
        }
        
        private void OnEdit(object sender, MouseButtonEventArgs e)
        {
            // The async work is not awaited; FailOnFaulted handles a faulted task. This handler
            // also serves mouse events, which is why ExecuteEditCamera passes null for the event
            // args.
            OnEditAsync().FailOnFaulted();
        }
        
        private async Task OnEditAsync()
        {
            Asserter.Requires(SelectedCameras.Any());
            Log.Info("ControlEvent - Editing camera");

            var editCameras = new ConfigureCameras();
            // The selection is converted before the maintenance check, so the check below still
            // reads the live selection.
            IList<WindowsClientApi.Video.Cameras.CameraConfigDto> selectedCameras = DtoDOConverter.ConvertToCameraDtoList(SelectedCameras.ToList());

            if (SelectedCameras.Any(camera => camera.Device.MaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.InMaintenance))
            {
                // Any selected camera in maintenance cancels the whole edit.
                viewService.ShowMessageBox(this, Resources.Camera_EditMainenanceWarning, Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var dialog = new CameraDialogViewModel(cacheService.GetCache<ICameraCache>(ServerSelectionViewModel.SelectedServerId), CameraDialogMode.Edit, selectedCameras);
            // ShowDialog returns a nullable bool; a null result is treated as cancel.
            if (viewService.ShowDialog<CameraDialog>(this, dialog) ?? false)
            {
                // EditAsync returns the cameras the server rejected. These, together with the
                // EditAsync method as a delegate, are handed to InvalidResultsDialog.
                IList<WindowsClientApi.Video.Cameras.CameraResultDto> invalidCameras = await editCameras.EditAsync(this, ServerSelectionViewModel.SelectedServerId, dialog.Cameras.ToList());
                IList<WindowsClientApi.Video.Cameras.CameraResultDto> results = InvalidResultsDialog.ShowInvalid(this, ServerSelectionViewModel.SelectedServerId, invalidCameras, editCameras.EditAsync);
                // The results from the invalid-results dialog are checked for password warnings on
                // the same server.
                AcsConfiguration.ShowPasswordWarningDialog(this, ServerSelectionViewModel.SelectedServerId, results, viewService);
            }
        }

        private void SearchControl_TextChanged(object sender, TextEventArgs e)
        {
            // Replaces the whole filter, so the access check is repeated here alongside the
            // free-text match. Port and VideoSource are formatted with the invariant culture, so
            // the text being searched does not depend on the user's locale.
            CameraCollectionView.Filter = o =>
                {
                    CameraDO camera = o as CameraDO;
                    return camera != null && camera.UserPrivileges.HasAccess && SearchControl.FreeTextSearch(this.searchControl.Text, camera.Name, camera.Device.Address.ToString(), camera.Device.Port.ToString(CultureInfo.InvariantCulture), camera.Device.Model, camera.VideoSource.ToString(CultureInfo.InvariantCulture), camera.Device.SerialNumber);
                };
            // Scrolls back to the top so matches are not hidden below the previous scroll
            // position.
            CommonGuiMethods.ScrollToTop(ListViewCameras);
        }

        #endregion EVENT HANDLERS

        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Sorting list");
            // A click whose source is not a GridViewColumnHeader passes null to PerformSort.
            sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }
    }
}
