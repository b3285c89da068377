/*
 * Lists the cameras of the selected server that the user has access to, narrowed by a free-text
 * search and sorted by grid column, and opens the image configuration dialog for one chosen
 * camera. Assigning Cameras wraps the collection in a new ListCollectionView, and that view's
 * change callback installs sorting and the camera filter. When the server selection view model
 * reports a new server, the handler replaces Cameras from that server's camera cache and clears
 * the search text. Column layout settings come from DialogSettingsFactory. The configure command
 * is enabled only for exactly one selected row, and unloading detaches the dialog from the server
 * selection event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Telvonex.Core.Logging;
using Telvonex.UI;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Cameras.ImageConfiguration.Process;
using Client.Properties;

namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
  public partial class ImageConfigurationCameraDialog
  {
    /// <summary>
    /// Replaced by SetupSorting for each new view; column header clicks always sort through the
    /// current instance.
    /// </summary>
    GridViewSorter sorter = new GridViewSorter();
    
    /// <summary>
    /// Setting Cameras runs CamerasChanged, so reassigning this property is how the displayed list
    /// is swapped.
    /// </summary>
    public static readonly DependencyProperty CamerasProperty = DependencyProperty.Register("Cameras", typeof(ObservableCollection<CameraDO>), typeof(ImageConfigurationCameraDialog), new PropertyMetadata(CamerasChanged));
    private readonly IConfigureImage configureImage;
    private readonly ICacheService cacheService;

    public ImageConfigurationCameraDialog()
    {
      // GetColumnSettings is passed as a delegate rather than called here, and registers the Name
      // and Model columns with their default widths.
      Settings = DialogSettingsFactory.Acquire<ImageConfigurationCameraDialog>(GetColumnSettings);
      // Both services are resolved from the Prism service locator instead of being passed in, so
      // the dialog can be created by XAML with no arguments.
      configureImage = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<IConfigureImage>();
      cacheService = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<ICacheService>();
      InitializeComponent();
    }

    public ObservableCollection<CameraDO> Cameras
    {
      get { return (ObservableCollection<CameraDO>)GetValue(CamerasProperty); }
      set { SetValue(CamerasProperty, value); }
    }

    public static readonly DependencyProperty ServerSelectionViewModelProperty =
      DependencyProperty.Register("ServerSelectionViewModel", typeof(Common.UI.Controls.ServerSelection.IServerSelectionControlViewModel),
          typeof(ImageConfigurationCameraDialog), new PropertyMetadata(ServerSelectionViewModelChanged));

    public Common.UI.Controls.ServerSelection.IServerSelectionControlViewModel ServerSelectionViewModel
    {
      get { return (Common.UI.Controls.ServerSelection.IServerSelectionControlViewModel)GetValue(ServerSelectionViewModelProperty); }
      set { SetValue(ServerSelectionViewModelProperty, value); }
    }

    /// <summary>
    /// Private property; its change callback, not CamerasChanged, sets up sorting and filtering for
    /// each new view.
    /// </summary>
    static readonly DependencyProperty CamerasViewProperty = DependencyProperty.Register("CamerasView", typeof(ListCollectionView), typeof(ImageConfigurationCameraDialog), new PropertyMetadata(CamerasViewChanged));

    private ListCollectionView CamerasView
    {
      get { return (ListCollectionView)GetValue(CamerasViewProperty); }
      set { SetValue(CamerasViewProperty, value); }
    }

    private static void CamerasChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ImageConfigurationCameraDialog dialog = (ImageConfigurationCameraDialog)d;

      dialog.CamerasView = new ListCollectionView((ObservableCollection<CameraDO>)e.NewValue);
    }

    private static void CamerasViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ImageConfigurationCameraDialog dialog = (ImageConfigurationCameraDialog)d;

      // A fresh GridViewSorter is bound to the new view, so sort state does not carry over between
      // servers.
      dialog.SetupSorting((ListCollectionView)e.NewValue);

      // A newly constructed view has no filter, so in practice every view built by CamerasChanged
      // gets CameraFilter.
      if (dialog.CamerasView.Filter == null)
      {
        dialog.CamerasView.Filter = dialog.CameraFilter;
      }
    }

    static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(ImageConfigurationCameraDialog));

    IDialogSettings Settings
    {
      get { return (IDialogSettings)GetValue(SettingsProperty); }
      set { SetValue(SettingsProperty, value); }
    }

    static DialogSettings<ImageConfigurationCameraDialog> GetColumnSettings()
    {
      var settings = new DialogSettings<ImageConfigurationCameraDialog>();
      settings.Columns.Register("Name", DefaultColumnWidths.CameraName, true);
      settings.Columns.Register("Model", DefaultColumnWidths.DeviceModel, true);
      return settings;
    }

    private void SetupSorting(ListCollectionView source)
    {
      sorter = new GridViewSorter();
      sorter.CollectionView = source;
      // The Name column sorts by the SortableName property and the Model column by the nested
      // Device.Model path.
      sorter.RegisterSortCombination(nameColumn, "SortableName");
      sorter.RegisterSortCombination(modelColumn, "Device.Model");

      sorter.SetSecondaryItem(nameColumn);

      // Each new view starts out sorted by the name column.
      sorter.PerformSort(this, nameColumn);
    }

    private bool CameraFilter(object o)
    {
      var camera = o as CameraDO;

      // Items that are not CameraDO, or cameras the user cannot access, are hidden; only then is
      // the search text matched against name and model, because && stops at the first false.
      return camera != null && camera.UserPrivileges.HasAccess
        && SearchControl.FreeTextSearch(searchControl.Text, camera.Name, camera.Device.Model);
    }

    private static void ServerSelectionViewModelChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      ImageConfigurationCameraDialog dialog = (ImageConfigurationCameraDialog)sender;
      var viewModel = (Common.UI.Controls.ServerSelection.IServerSelectionControlViewModel)e.NewValue;
      // The subscription is removed again in Windows_Unloaded.
      viewModel.ServerSelectionChanged += dialog.HandleServerSelectionChanged;
    }

    private void HandleServerSelectionChanged(object sender, Common.UI.Controls.ServerSelection.ServerSelectionChangedEventArgs e)
    {
      // Looks up the camera cache of the newly selected server; assigning Cameras rebuilds the
      // view and so re-sorts and re-filters it.
      var cameraCache = cacheService.GetCache<Common.Cameras.Process.ICameraCache>(ServerSelectionViewModel.SelectedServerId);
      Cameras = cameraCache.List;

      // Clears the query so the new server's list is not narrowed by the previous server's search.
      searchControl.Text = string.Empty;
    }

    private void Windows_Unloaded(object sender, RoutedEventArgs e)
    {
      if (ServerSelectionViewModel != null)
      {
        ServerSelectionViewModel.ServerSelectionChanged -= HandleServerSelectionChanged;
      }
    }

    private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - Column header clicked");
      sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
    }

    private void OnSearchTextChanged(object sender, TextEventArgs e)
    {
      Log.Info("ControlEvent - Search text changed");
      // Refresh re-runs CameraFilter against the new text for every camera; scrolling to the top
      // avoids a stale position in the shorter list.
      CamerasView.Refresh();
      listViewCameras.ScrollToTop();
    }

    private void Configure(object sender, MouseButtonEventArgs e)
    {
      // Handles the mouse event and opens the dialog only when a row is selected, passing null for
      // the routed command arguments.
      if (listViewCameras.SelectedItems.Count > 0)
      {
        ExecuteImageConfiguration(sender, null);
      }
    }

    private void ExecuteImageConfiguration(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - Open image configuration dialog");

      // The selected camera is checked through CameraSelection as a one-item list; if the user
      // cancels that step, nothing opens.
      var cameraResult = CameraSelection.GetConfigurableCameras(this, new List<CameraDO> { (CameraDO)listViewCameras.SelectedItem });
      if (!cameraResult.IsCanceled)
      {
        // The async open is not awaited; its task is handed to FailOnFaulted so the handler
        // returns at once.
        configureImage.OpenImageConfigurationDialogAsync(this, ServerSelectionViewModel.SelectedServerId, (CameraDO)listViewCameras.SelectedItem).FailOnFaulted();
      }
    }

    private void CanExecuteImageConfiguration(object sender, CanExecuteRoutedEventArgs e)
    {
      // Marked handled so the CanExecute query stops routing here.
      e.CanExecute = listViewCameras.SelectedItems.Count == 1;
      e.Handled = true;
    }
  }
}
