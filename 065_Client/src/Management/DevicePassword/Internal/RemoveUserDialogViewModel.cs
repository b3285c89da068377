/*
 * Backs the dialog where a single user name is chosen for removal. Selecting a user shows a
 * warning when that user is not present on all devices, and validation requires a selection. On
 * OK, a user flagged as used by the server or by the recorder triggers a yes/no warning, and the
 * answer becomes the result of OnOk.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using CA.Core.ApplicationSettings;
using CA.Core.Text.FormattingTools;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs.Credentials;
using Client.Common.UI.ValidationRules;
using Client.Properties;

namespace Client.Management.DevicePassword.Internal
{
  public sealed class RemoveUserDialogViewModel : DialogViewModelBase
  {
    private readonly IViewService viewService;
    private readonly IProductInformation productInformation;

    /// <summary>
    /// This convenience constructor resolves the view service and product information from the
    /// service locators.
    /// </summary>
    public RemoveUserDialogViewModel(IEnumerable<UserNameViewModel> userNameViewModels)
      : this(ServiceLocator.Get<IViewService>(), SettingsService.Get<IProductInformation>(), userNameViewModels)
    {
    }

    public RemoveUserDialogViewModel(IViewService viewService, IProductInformation productInformation, IEnumerable<UserNameViewModel> userNameViewModels)
    {
      Parameter.RequiresNotNull(viewService);
      Parameter.RequiresNotNull(productInformation);
      Parameter.RequiresNotNull(userNameViewModels);
      // At least one user name is required, so an empty sequence fails here.
      Parameter.Requires(userNameViewModels.Any());

      this.viewService = viewService;
      this.productInformation = productInformation;
      this.Title = Resources.RemoveUserDialogViewModel_Title;
      this.Users = new ObservableCollection<UserNameViewModel>(userNameViewModels);
      // The warning starts hidden and is set before the auto-selection below, which may make it
      // visible.
      this.IsShowingUserPresenceWarning = Visibility.Collapsed;

      // Automatically select user if there is only one user available.
      if (Users.Count == 1)
      {
        // Assigning through the setter also updates the warning for this single user.
        SelectedUser = Users.First();
      }

      this.ConfigureValidators();
    }

    public string Title
    {
      get { return Get<string>(); }
      private set { Set(value); }
    }

    public Visibility IsShowingUserPresenceWarning
    {
      get { return Get<Visibility>(); }
      set { Set(value); }
    }

    public ObservableCollection<UserNameViewModel> Users
    {
      get { return Get<ObservableCollection<UserNameViewModel>>(); }
      private set { Set(value); }
    }

    public UserNameViewModel SelectedUser
    {
      get { return Get<UserNameViewModel>(); }
      set
      {
        Set(value);
        // Set runs first so that SelectedUser reads the new value; a null user, or one present on
        // all devices, hides the warning.
        IsShowingUserPresenceWarning = SelectedUser != null && SelectedUser.IsNotPresentedOnAllDevices ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// The server check runs first, so a user flagged both ways sees only the server warning. A
    /// user with neither flag passes without any prompt.
    /// </summary>
    protected override bool OnOk()
    {
      if (SelectedUser.IsUsedByServer)
      {
        // The product's UI name is inserted into the localized warning text.
        string message = StringFormat.CurrentCulture(Resources.RemoveUserDialogViewModel_UserUsedByServerWarning, this.productInformation.ProductUIName);
        return this.viewService.ShowMessageBoxWithTelemetry(this, message, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.UserUsedByServer) == MessageBoxResult.Yes;
      }

      if (SelectedUser.IsUsedByTelvonexRecorder)
      {
        string message = Resources.RemoveUserDialogViewModel_UserUsedByTelvonexRecorderWarning;
        return this.viewService.ShowMessageBoxWithTelemetry(this, message, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.UserUsedByTelvonexRecorder) == MessageBoxResult.Yes;
      }

      return true;
    }

    private void ConfigureValidators()
    {
      this.RegisterValidators(() => SelectedUser, new NotNullValidator(Resources.RemoveUserDialogViewModel_NoUserSelected));
    }
  }
}
