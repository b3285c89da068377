/*
 * Code-behind for the storage management view, which keeps persisted column settings and shows the
 * server column only when more than one server exists. It also copies the PasswordBox text into
 * the view model. Loaded and Unloaded attach and detach the server-count handlers, and a flag
 * keeps both steps from running twice.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Configuration.Cameras.Record.UI.Storage
{
  public partial class StorageManagementView
  {
    /// <summary>
    /// The static Settings property below is a separate CLR property and does not read this
    /// dependency property.
    /// </summary>
    public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(StorageManagementView));

    /// <summary>
    /// GetColumnSettings is passed as a delegate, so DialogSettingsFactory receives the default
    /// column layout through it.
    /// </summary>
    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<StorageManagementView>(GetColumnSettings);

    private readonly IServerInformationService serverInformationService;
    private bool loaded;

    public StorageManagementView()
    {
      InitializeComponent();
      serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
    }

    private static DialogSettings GetColumnSettings()
    {
      var dialogSettings = new DialogSettings();
      // Each column is registered by name with its default width and the flag set to true.
      dialogSettings.Register("Disk", DefaultColumnWidths.Disk, true);
      dialogSettings.Register("RecordingsLimit", DefaultColumnWidths.RecordingsLimit, true);
      dialogSettings.Register("Recordings", DefaultColumnWidths.Recordings, true);
      dialogSettings.Register("Status", DefaultColumnWidths.Status, true);
      dialogSettings.Register("ServerName", DefaultColumnWidths.ServerName, true);
      return dialogSettings;
    }

    /// <summary>
    /// Runs on every server add or remove. It recomputes the server column's visibility, then has
    /// the order behavior update its columns.
    /// </summary>
    private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
    {
      GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
      listViewOrderBehavior.UpdateColumns();
    }

    // A PasswordBox does not bind; the share's password goes to the view model as it is typed.
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
      // When DataContext is not yet the view model, the typed password is not stored.
      if (DataContext is StorageManagementViewModel viewModel)
      {
        viewModel.Password = passwordBox.Password;
      }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      // Loaded can fire more than once, and a second subscription would run the handler twice for
      // each server event.
      if (loaded)
      {
        return;
      }

      loaded = true;
      serverInformationService.ServerAdded += HandleNumberOfServersChanged;
      serverInformationService.ServerRemoved += HandleNumberOfServersChanged;
      // Sets the starting visibility, because the events only report later changes.
      GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      if (!loaded)
      {
        return;
      }

      // Clearing the flag lets the next Loaded subscribe again; detaching removes the service's
      // references to this view's handler.
      loaded = false;
      serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
      serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;
    }
  }
}
