/*
 * Lists insecure cameras or devices and lets the user set a password on the selected ones. The
 * mode passed to the constructor fills in the titles, headers and help identifier, and assigning
 * InsecureCameras points the column sorter at the new collection's view. The set-password command
 * or a mouse click runs SetPasswordAsync. It deduplicates the selection, asks for a password,
 * starts the job under a progress display, then drops the handled entries and closes with a true
 * result once the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Controls.Progress;
using Client.Common.RenderWindow;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Common.UI.Dialogs
{
  /// <summary>
  /// Dialog for setting a password on insecure device.
  /// </summary>
  public partial class PasswordWarningDialog : ChromeWindow, IHelpSource
  {
    /// <summary>
    /// Created once and reused; SetSorter points it at each new collection view.
    /// </summary>
    private readonly GridViewSorter sorter;
    private readonly IDeviceUserFacade deviceUserFacade;
    private readonly IProgressService progressService;

    /// <summary>
    /// Initializes a new instance of the <see cref="PasswordWarningDialog"/> class.
    /// </summary>
    /// <param name="mode">The mode of this dialog.</param>
    public PasswordWarningDialog(PasswordWarningDialogMode mode)
    {
      // Registers the name and address columns with their default widths for the dialog settings.
      Settings = DialogSettingsFactory.Acquire<PasswordWarningDialog>(() =>
      {
        var settings = new DialogSettings();
        settings.Register(nameof(InsecureDeviceViewModel.Name), DefaultColumnWidths.CameraName, true);
        settings.Register("Address", DefaultColumnWidths.DeviceAddress, true);
        return settings;
      });

      deviceUserFacade = ServiceLocator.Get<IDeviceUserFacade>();
      progressService = ServiceLocator.Get<IProgressService>();

      // InitializeComponent must run first because InitializeAccordingTo writes to named elements,
      // and the sorter must exist before InsecureCameras is assigned, since that assignment calls
      // SetSorter.
      InitializeComponent();
      sorter = new GridViewSorter();
      InitializeAccordingTo(mode);
    }

    /// <summary>
    /// Gets the help identifier.
    /// </summary>
    public string HelpIdentifier { get; private set; }

    public IDialogSettings Settings
    {
      get { return (IDialogSettings)GetValue(SettingsProperty); }
      set { SetValue(SettingsProperty, value); }
    }

    public static readonly DependencyProperty SettingsProperty =
      DependencyProperty.Register(nameof(Settings), typeof(IDialogSettings), typeof(PasswordWarningDialog));

    public ObservableCollection<InsecureDeviceViewModel> InsecureCameras
    {
      get { return (ObservableCollection<InsecureDeviceViewModel>)GetValue(InsecureCamerasProperty); }
      set { SetValue(InsecureCamerasProperty, value); }
    }

    public static readonly DependencyProperty InsecureCamerasProperty =
      DependencyProperty.Register(nameof(InsecureCameras), typeof(ObservableCollection<InsecureDeviceViewModel>), typeof(PasswordWarningDialog),
        new PropertyMetadata(OnInsecureCamerasPropertyChanged));

    /// <summary>
    /// Fires on every assignment of InsecureCameras, including the filtered copy made after a
    /// password is set.
    /// </summary>
    private static void OnInsecureCamerasPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ((PasswordWarningDialog)d).SetSorter();
    }

    private IEnumerable<InsecureDeviceViewModel> SelectedCameras => listViewInsecureCameras.SelectedItems.Cast<InsecureDeviceViewModel>();

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Lifts the width cap and the list height cap once the window has loaded, so the window can
      // grow when resized.
      WindowHelper.SetupResizing(this);
      MaxWidth = Double.PositiveInfinity;
      listViewInsecureCameras.MaxHeight = Double.PositiveInfinity;
    }

    private void ExecuteClose(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - Button Close clicked");
      Close();
    }

    private void ExecuteSetPassword(object sender, ExecutedRoutedEventArgs e)
    {
      SetPasswordAsync().FailOnFaulted();
    }

    private void CanExecuteSetPassword(object sender, CanExecuteRoutedEventArgs e)
    {
      // Enabled only while at least one entry is selected; the null check covers queries made
      // before the list field is assigned.
      e.CanExecute = listViewInsecureCameras != null && listViewInsecureCameras.SelectedItems.Count > 0;
      e.Handled = true;
    }

    private void OnSetPassword(object sender, MouseButtonEventArgs e)
    {
      SetPasswordAsync().FailOnFaulted();
    }

    private async Task SetPasswordAsync()
    {
      // The mouse handler does not pass through CanExecute, so the button's enabled state is
      // checked here.
      if (!buttonPassword.IsEnabled)
      {
        return;
      }

      // Requests are deduplicated by server and device id, so each device gets only one request.
      var passwordWasSet = await SetPasswordAsync(ToDistinctDeviceIdDtos(SelectedCameras));

      if (passwordWasSet)
      {
        // Entries are removed by DeviceId alone, and entries without a DeviceId stay; selected ids
        // 3 and 7 drop every listed camera with id 3 or 7. The copy is built before the
        // assignment, while the selection still refers to the old list.
        var selectedCameraIds = SelectedCameras.Select(camera => camera.DeviceId.Value);
        InsecureCameras = new ObservableCollection<InsecureDeviceViewModel>(
        InsecureCameras.Where(camera => !(camera.DeviceId.HasValue && selectedCameraIds.Contains(camera.DeviceId.Value))));

        // Setting DialogResult once nothing is left closes the dialog with a true result.
        if (!InsecureCameras.Any())
        {
          DialogResult = true;
        }
      }
    }

    /// <summary>
    /// The result only records that the user confirmed the password dialog; the job itself runs
    /// inside the progress display, with an error message registered for any exception.
    /// </summary>
    private async Task<bool> SetPasswordAsync(IEnumerable<IdDto> deviceIds)
    {
      Log.Info("ControlEvent - SetPassword on {0} devices", deviceIds.Count());

      var dialog = new SetPasswordDialog() { Owner = this };

      // ShowDialog returns false or null when the user cancels, so only an explicit true starts
      // the job.
      var startSetPassword = dialog.ShowDialog() == true;

      if (startSetPassword)
      {
        await progressService.ShowProgressAsync(this, async (model, ct) =>
        {
          model.Title = Properties.Resources.Device_SetPassword_Title;
          model.Message = Properties.Resources.Device_SetPassword;
          model.AddErrorMessage<Exception>(Properties.Resources.Device_SetPassword_Failed);
          await deviceUserFacade.StartSetPasswordJobOnInsecureDevicesAsync(deviceIds, dialog.Password, ct);
        });
      }
      else
      {
        Log.Info("ControlEvent - User canceled SetPassword");
      }

      return startSetPassword;
    }

    private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - Sorting list");
      // The clicked header is passed as the column to sort by; a source that is not a header is
      // passed as null.
      sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
    }

    private void SetSorter()
    {
      // Column mappings and the initial sort are set up only for the first view; later collections
      // just swap the view.
      var firstTime = sorter.CollectionView == null;
      sorter.CollectionView = (CollectionView)CollectionViewSource.GetDefaultView(InsecureCameras);

      if (firstTime)
      {
        sorter.RegisterSortCombination(nameColumn, nameof(InsecureDeviceViewModel.Name));
        sorter.RegisterSortCombination(addressColumn, "Device.Address");
        sorter.SetSecondaryItem(nameColumn);
        // The initial order is by address, with name as the secondary key.
        sorter.PerformSort(this, addressColumn);
      }
    }

    /// <summary>
    /// Distinct compares ServerId and DeviceId values, so devices on different servers sharing an
    /// id stay separate entries.
    /// </summary>
    private static IEnumerable<IdDto> ToDistinctDeviceIdDtos(IEnumerable<InsecureDeviceViewModel> cameras)
    {
      // Compares with a two-argument lambda, then builds an array so the log count and the request
      // use one fixed set; two selected rows for the same server and id 5 give one IdDto.
      return cameras
        .Distinct((camera1, camera2) => Equals(camera1.ServerId, camera2.ServerId) && camera1.DeviceId.Value == camera2.DeviceId.Value)
        .Select(camera => new IdDto((Guid)camera.ServerId, camera.DeviceId.Value))
        .ToArray();
    }

    private void InitializeAccordingTo(PasswordWarningDialogMode dialogMode)
    {
      // Each mode sets the title, description, name column header, group box header and help
      // identifier; any other value throws, so construction fails.
      switch (dialogMode)
      {
        case PasswordWarningDialogMode.Camera:
          Title = Properties.Resources.PasswordWarning_Camera_MessageTitle;
          textBlockDescription.Text = Properties.Resources.PasswordWarning_Camera_DialogDescription;
          nameColumn.Header = Properties.Resources.PasswordWarning_Camera_NameHeader;
          groupBox.Header = Properties.Resources.PasswordWarning_Camera_GroupBoxHeader;
          HelpIdentifier = "PasswordWarningDialog_Cameras";
          break;
        case PasswordWarningDialogMode.Device:
          Title = Properties.Resources.PasswordWarning_Device_MessageTitle;
          textBlockDescription.Text = Properties.Resources.PasswordWarning_Device_DialogDescription;
          nameColumn.Header = Properties.Resources.PasswordWarning_Device_NameHeader;
          groupBox.Header = Properties.Resources.PasswordWarning_Device_GroupBoxHeader;
          HelpIdentifier = "PasswordWarningDialog_Devices";
          break;
        default:
          throw new ArgumentException($"Invalid dialog mode: {dialogMode}", nameof(dialogMode));
      }
    }
  }
}
