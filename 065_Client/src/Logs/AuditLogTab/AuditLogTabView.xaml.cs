namespace Client.Logs.AuditLogTab
{
    using System.Windows;

    using Client.Configuration.Application.Settings.DialogConfiguration;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;

    public partial class AuditLogTabView
    {
        /// <summary>
        /// The settings are acquired once per type here and acquired again in every constructor, so
        /// Settings reflects the most recently constructed view.
        /// </summary>
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<AuditLogTabView>(CreateColumnSettings);

        /// <summary>
        /// Server informationService
        /// </summary>
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Bool when userControl is Loaded or Unloaded
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Initializes a new instance of the AuditLogTabView class.
        /// </summary>
        public AuditLogTabView()
        {
            // Re-acquires the shared column settings before InitializeComponent so the columns
            // built from XAML see current settings.
            settings = DialogSettingsFactory.Acquire<AuditLogTabView>(CreateColumnSettings);

            this.InitializeComponent();

            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();
        }

        public static IDialogSettings Settings => settings;

        /// <summary>
        /// Create Colum Setting
        /// </summary>
        private static DialogSettings CreateColumnSettings()
        {
            DialogSettings settings = new DialogSettings();

            settings.Register("Time", DefaultColumnWidths.DateAndTime, true);
            settings.Register("Description", DefaultColumnWidths.EventDescription, true);
            settings.Register("User", DefaultColumnWidths.DomainAndUserNames, true);
            settings.Register("Computer", DefaultColumnWidths.ComputerName, true);
            settings.Register("Windows", DefaultColumnWidths.DomainAndUserNames, true);
            settings.Register("Server", DefaultColumnWidths.ServerName, true);

            return settings;
        }

        /// <summary>
        /// Handle Event from Service when Login this Client in Server or Connect To more style 
        /// </summary>
        /// <param name="sender">
        /// sender.
        /// </param>
        /// <param name="e">
        /// Argument from event listening to.
        /// </param>
        private void HandleNumberOfServersChanged(object sender, ServersChangedEventArgs e)
        {
            // The server column is only shown when more than one server is connected; with a
            // single server every row would carry the same name.
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);
            // Hiding or showing a column changes the column set, so the order behavior must
            // rebuild its column list afterwards.
            this.listViewOrderBehavior.UpdateColumns();
        }

        /// <summary>
        /// Called when Usercontrol is Loaded
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Event RouteArg.
        /// </param>
        private void AuditLogTabView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for the same instance, for example when a tab is
            // re-shown; the flag keeps the server events from being subscribed twice.
            if (this.loaded == true)
            {
                return;
            }

            this.loaded = true;

            this.serverInformationService.ServerAdded += this.HandleNumberOfServersChanged;
            this.serverInformationService.ServerRemoved += this.HandleNumberOfServersChanged;
            // Sets the initial visibility, because the server events only report later changes.
            GridViewColumnBehaviors.SetIsVisible(this.ServerColumn, this.serverInformationService.HasMoreThanOneServer);
        }

        /// <summary>
        /// Called when Usercontrol is UnLoaded
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Event RouteArg.
        /// </param>
        private void AuditLogTabView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded without a matching Loaded is ignored, so unsubscribing never runs twice.
            if (this.loaded == false)
            {
                return;
            }

            this.loaded = false;
      
            // Unsubscribing keeps the long-lived server information service from holding this view
            // alive after it leaves the visual tree.
            this.serverInformationService.ServerAdded -= this.HandleNumberOfServersChanged;
            this.serverInformationService.ServerRemoved -= this.HandleNumberOfServersChanged;
        }
    }
}
