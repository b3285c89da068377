/*
 * A modal WPF dialog in which the user picks how a server is licensed: a purchased license, the
 * demo, or the free "One" mode. The dependency properties hold what the XAML displays. On load,
 * the demo block is filled in from LicenseStatus, and checking a radio button only swaps the
 * explanatory text. Pressing OK sends the choice to a handler that either closes at once, because
 * the server is already in that mode, or asks the server to switch. On success the handler writes
 * the new mode back into LicenseStatus and sets DialogResult to true, which closes the window.
 * LicenseStatus is read without a null check, so the caller must set it before the window loads.
 */
namespace Client.Configuration.Server.License.UI
{
  using System;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Controls;

  using Telvonex.ClientCommunication.Prism;
  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.UI.Mvvm;

  using Client.Configuration.Server.License.Data;
  using Client.Properties;

  using WindowsClientApi.Video.Licensing;

  /// <summary>
  /// Interaction logic for LicenseSelectionDialog.xaml.
  /// </summary>
  public partial class LicenseSelectionDialog
  {
    /// <summary>
    /// Using a DependencyProperty as the server name property.
    /// </summary>
    public static readonly DependencyProperty ServerNameProperty =
      DependencyProperty.Register("ServerName", typeof(string), typeof(LicenseSelectionDialog), new PropertyMetadata());

    /// <summary>
    /// Using a DependencyProperty as the information message property.
    /// </summary>
    public static readonly DependencyProperty InformationMessageProperty =
      DependencyProperty.Register("InformationMessage", typeof(string), typeof(LicenseSelectionDialog), new PropertyMetadata());

    /// <summary>
    /// Using a DependencyProperty as the demo property.
    /// </summary>
    public static readonly DependencyProperty DemoDefinitionProperty =
      DependencyProperty.Register("DemoDefinition", typeof(string), typeof(LicenseSelectionDialog), new PropertyMetadata());

    /// <summary>
    /// Using a DependencyProperty as the license status property.
    /// </summary>
    public static readonly DependencyProperty LicenseStatusProperty =
      DependencyProperty.Register("LicenseStatus", typeof(LicenseStatusDO), typeof(LicenseSelectionDialog), new PropertyMetadata());

    /// <summary>
    /// Using a DependencyProperty as the demo valid property.
    /// </summary>
    public static readonly DependencyProperty DemoValidProperty =
      DependencyProperty.Register("DemoValid", typeof(bool), typeof(LicenseSelectionDialog), new PropertyMetadata());

    /// <summary>
    /// The server that every license-management call and every child dialog opened here acts on.
    /// </summary>
    private readonly ServerId serverId;

    private readonly ILicenseManagement licenseManagement;

    private readonly IServerInformationService serverInformationService;

    private readonly IViewService viewService;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseSelectionDialog"/> class.
    /// </summary>
    /// <param name="serverId">Server identifier.</param>
    public LicenseSelectionDialog(ServerId serverId)
    {
      // The services are resolved before InitializeComponent, so they are already set when any
      // handler wired up in XAML first runs.
      this.serverId = serverId;
      licenseManagement = ServiceLocator.Get<ILicenseManagement>();
      serverInformationService = ServiceLocator.Get<IServerInformationService>();
      viewService = ServiceLocator.Get<IViewService>();
      InitializeComponent();
    }

    /// <summary>
    /// Gets or sets the server name.
    /// </summary>
    /// <value>The server name.</value>
    public string ServerName
    {
      get
      {
        return (string)GetValue(ServerNameProperty);
      }

      set
      {
        SetValue(ServerNameProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets the information message.
    /// </summary>
    /// <value>The information message.</value>
    public string InformationMessage
    {
      get
      {
        return (string)GetValue(InformationMessageProperty);
      }

      set
      {
        SetValue(InformationMessageProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets the definition of the demo validation.
    /// </summary>
    /// <value>The definition of the demo validation.</value>
    public string DemoDefinition
    {
      get
      {
        return (string)GetValue(DemoDefinitionProperty);
      }

      set
      {
        SetValue(DemoDefinitionProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets the license status data object.
    /// </summary>
    /// <value>The license status data object.</value>
    public LicenseStatusDO LicenseStatus
    {
      get
      {
        return (LicenseStatusDO)GetValue(LicenseStatusProperty);
      }

      set
      {
        SetValue(LicenseStatusProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the demo can still be used.
    /// </summary>
    /// <value><c>true</c> if demo is valid; otherwise, <c>false</c>.</value>
    public bool DemoValid
    {
      get
      {
        return (bool)GetValue(DemoValidProperty);
      }

      set
      {
        SetValue(DemoValidProperty, value);
      }
    }

    /// <summary>
    /// Turns the demo state into DemoValid and a localized DemoDefinition text. Init and Start are
    /// decided from local data alone, for example Start with DemoDaysLeft 12 puts 12 into the
    /// "started" resource text. Only Timeout queries the server, for the end date. Any other status
    /// reaches the default case and fails the Asserter.Requires check.
    /// </summary>
    internal async System.Threading.Tasks.Task SetupExpiryDemoAsync(LicenseStatusDO licenseStatusDO)
    {
      switch (licenseStatusDO.DemoStatus)
      {
        case DemoStatusDto.Init:
          DemoValid = true;
          DemoDefinition = Properties.Resources.License_DemoInformationNotStarted;
          break;
        case DemoStatusDto.Start:
          DemoValid = true;
          DemoDefinition = string.Format(
            System.Globalization.CultureInfo.CurrentCulture,
            Properties.Resources.License_DemoInformationStarted,
            licenseStatusDO.DemoDaysLeft);
          break;
        case DemoStatusDto.Timeout:
          DemoValid = false;
          // ConfigureAwait(true) resumes on the UI thread, because DemoDefinition is a dependency
          // property and may only be set from the thread that owns the window.
          var demoEndDate = await licenseManagement.GetDemoEndDateUtcAsync(this, serverId).ConfigureAwait(true);

          DemoDefinition = string.Format(
            System.Globalization.CultureInfo.CurrentCulture,
            Properties.Resources.License_DemoInformationExpired,
            demoEndDate.ToShortDateString());
          break;
        default:
          Asserter.Requires(false, "Unexpected error. Default case reached.");
          break;
      }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // The handler is void, so the task is handed to FailOnFaulted instead of being awaited.
      SetupExpiryDemoAsync(LicenseStatus).FailOnFaulted();
    }

    /// <summary>
    /// The three Checked handlers only change InformationMessage. No license operation runs until
    /// OK is pressed.
    /// </summary>
    private void RadioButtonLicensed_Checked(object sender, RoutedEventArgs e)
    {
      InformationMessage = Properties.Resources.StartupLicenseSelection_Licensed;
    }

    private void RadioButtonDemo_Checked(object sender, RoutedEventArgs e)
    {
      InformationMessage = Properties.Resources.StartupLicenseSelection_Demo;
    }

    private void RadioButtonFree_Checked(object sender, RoutedEventArgs e)
    {
      InformationMessage = Properties.Resources.StartupLicenseSelection_Free;
    }

    private void ButtonOK_Click(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - OK button to select license clicked");
      // Runs the selection asynchronously. The window stays open unless the chosen handler sets
      // DialogResult.
      OKClickedAsync().FailOnFaulted();
    }

    /// <summary>
    /// The radio buttons are tested in the order Licensed, Demo, Free, and the first checked one
    /// wins. IsChecked is a nullable bool, so "== true" treats an indeterminate state as unchecked.
    /// If none is checked, nothing happens and the dialog stays open.
    /// </summary>
    private async System.Threading.Tasks.Task OKClickedAsync()
    {
      if (radioButtonLicenced.IsChecked == true)
      {
        Log.Info("Radio button Licensed selected");
        CallRadioButtonLicensedChecked();
      }
      else if (radioButtonDemo.IsChecked == true)
      {
        Log.Info("Radio button Demo selected");
        await CallRadioButtonDemoCheckedAsync().ConfigureAwait(true);
      }
      else if (radioButtonFree.IsChecked == true)
      {
        Log.Info("Radio button One/Free selected");
        await CallRadioButtonFreeCheckedAsync().ConfigureAwait(true);
      }
    }

    /// <summary>
    /// If the server is already in One mode, the dialog closes as accepted without a server call.
    /// Otherwise StartOneModeAsync decides. Setting DialogResult closes the window only when it was
    /// opened with ShowDialog, and WPF throws if the window is modeless.
    /// </summary>
    private async System.Threading.Tasks.Task CallRadioButtonFreeCheckedAsync()
    {
      if (LicenseStatus.LicenseMode == LicenseModeDto.OneMode)
      {
        DialogResult = true;
      }
      else
      {
        var result = await licenseManagement.StartOneModeAsync(this, serverId).ConfigureAwait(true);
        switch (result)
        {
          case KeyLicenseOperationOutcomeDto.Ok:
            // The local status object is updated so the caller sees the new mode after the dialog
            // returns true.
            LicenseStatus.LicenseMode = LicenseModeDto.OneMode;
            DialogResult = true;
            Log.Info("License Choice - One mode started successfully");
            break;
          case KeyLicenseOperationOutcomeDto.InvalidLicenseModeError:
            // Each error message is the general "start failed" headline, a line break, then the
            // reason for this outcome. The dialog stays open afterwards so the user can choose
            // again.
            var errorString = Properties.Resources.License_StartOneModeFailed + Environment.NewLine
                              + Properties.Resources.License_OneInvalidLicenseModeError;
            LicenseHandler.MessageBoxLicenseRegistration(this, errorString);
            Log.Warn("License Choice - One mode was not allowed to start (Invalid license mode error)");
            break;
          case KeyLicenseOperationOutcomeDto.UnknownError:
            errorString = Properties.Resources.License_StartOneModeFailed + Environment.NewLine + Properties.Resources.License_OneUnknownError;
            LicenseHandler.MessageBoxLicenseRegistration(this, errorString);
            Log.Warn("License Choice - One mode was not allowed to start (Unknown error)");
            break;
          case KeyLicenseOperationOutcomeDto.UserPrivilegesError:
            errorString = Properties.Resources.License_StartOneModeFailed + Environment.NewLine
                          + Properties.Resources.License_OneUserPrivilegesError;
            LicenseHandler.MessageBoxLicenseRegistration(this, errorString);
            Log.Warn("License Choice - One mode was not allowed to start (User privileges error)");
            break;
          // Cancelling is only logged. No message box appears and the dialog remains open.
          case KeyLicenseOperationOutcomeDto.UserCanceled:
            Log.Info("License Choice - One mode was not allowed to start (User canceled)");
            break;
          default:
            Telvonex.Core.Contracts.Asserter.Requires(false, "Unexpected case reached while switching to one mode");
            break;
        }
      }
    }

    /// <summary>
    /// Same flow as the free-mode handler, but it calls StartDemoModeAsync, compares against
    /// DemoMode and uses the demo message resources.
    /// </summary>
    private async System.Threading.Tasks.Task CallRadioButtonDemoCheckedAsync()
    {
      if (LicenseStatus.LicenseMode == LicenseModeDto.DemoMode)
      {
        DialogResult = true;
      }
      else
      {
        var result = await licenseManagement.StartDemoModeAsync(this, serverId).ConfigureAwait(true);
        switch (result)
        {
          case KeyLicenseOperationOutcomeDto.Ok:
            // Recorded locally so the caller sees that the demo is now the active mode.
            LicenseStatus.LicenseMode = LicenseModeDto.DemoMode;
            DialogResult = true;
            Log.Info("License Choice - Demo mode started successfully");
            break;
          case KeyLicenseOperationOutcomeDto.InvalidLicenseModeError:
            var errorString = Properties.Resources.License_StartDemoModeFailed + Environment.NewLine
                              + Properties.Resources.License_DemoInvalidLicenseModeError;
            LicenseHandler.MessageBoxLicenseRegistration(this, errorString);
            Log.Warn("License Choice - Demo mode was not allowed to start (Invalid license mode error)");
            break;
          case KeyLicenseOperationOutcomeDto.UnknownError:
            errorString = Properties.Resources.License_StartDemoModeFailed + Environment.NewLine + Properties.Resources.License_DemoUnknownError;
            LicenseHandler.MessageBoxLicenseRegistration(this, errorString);
            Log.Warn("License Choice - Demo mode was not allowed to start (Unknown error)");
            break;
          case KeyLicenseOperationOutcomeDto.UserPrivilegesError:
            errorString = Properties.Resources.License_StartDemoModeFailed + Environment.NewLine
                          + Properties.Resources.License_DemoUserPrivilegesError;
            LicenseHandler.MessageBoxLicenseRegistration(this, errorString);
            Log.Warn("License Choice - Demo mode was not allowed to start (User privileges error)");
            break;
          // The user cancelled, so there is no error box and no close, and the user can pick
          // another option.
          case KeyLicenseOperationOutcomeDto.UserCanceled:
            Log.Info("License Choice - Demo mode was not allowed to start (User canceled)");
            break;
          default:
            Telvonex.Core.Contracts.Asserter.Requires(false, "Unexpected case reached while switching to demo mode");
            break;
        }
      }
    }

    /// <summary>
    /// Unlike the other two choices, this one makes no mode-switch call here. It relies on the
    /// registration dialog returning true. If that dialog returns false or null, nothing changes
    /// and this dialog stays open.
    /// </summary>
    private void CallRadioButtonLicensedChecked()
    {
      // The registration dialog gets the same server id and display name, and it is owned by this
      // window so it stays in front while shown modally.
      RegisterActivateFormDialog registerActivateInformationForm = new RegisterActivateFormDialog(serverId)
                                                                 {
                                                                   ServerName
                                                                     = this.ServerName
                                                                 };
      registerActivateInformationForm.Owner = this;
      var result = registerActivateInformationForm.ShowDialog();
        
      if (result == true)
      {
        // Offered only after a successful registration, so more licenses can be added in the same
        // session.
        var askAboutAddingLicense = viewService.ShowMessageBox(
          this,
          Properties.Resources.License_AddMoreLicenses,
          Properties.Resources.License_RegistrationTitle,
          MessageBoxButton.YesNo,
          MessageBoxImage.Question);
          
        if (askAboutAddingLicense == MessageBoxResult.Yes)
        {
          // The license list is opened with its info message collapsed.
          ListLicensesDialog listLicensesDialog = new ListLicensesDialog(serverId)
          {
            Owner = this,
            ServerName = this.ServerName,
            ShowInfoMessage = Visibility.Collapsed
          };
          listLicensesDialog.Owner = this;
          listLicensesDialog.ShowDialog();
        }
          
        // This runs whether the user answered Yes or No: after a successful registration the mode
        // is always recorded as Licensed and the dialog closes as accepted.
        LicenseStatus.LicenseMode = LicenseModeDto.Licensed;
        DialogResult = true;
      }
    }
  }
}
