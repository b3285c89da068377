namespace Client.Configuration.Server.License.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Client.Common.Cache;
    using Client.Common.UI.UIHelpers;
    using Client.Configuration.Application.Settings.DialogConfiguration;
    using Client.Configuration.Server.License.Data;
    using Client.Configuration.Server.UserPermission;
    using Telvonex.Core.Logging;
    using Telvonex.UI;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.ClientCommunication.Prism;

    /// <summary>
    /// Class of the License list dialog.
    /// </summary>
    public partial class ListLicensesDialog
    {
        /// <summary>
        /// The dependency property for <seealso cref="LicenseCollectionView"/>.
        /// </summary>
        public static readonly DependencyProperty LicenseCollectionViewProperty =
            DependencyProperty.Register("LicenseCollectionView", typeof(CollectionView), typeof(ListLicensesDialog));
        /// <summary>
        /// The dependency property for <seealso cref="AllLicensesInformation"/>.
        /// </summary>
        public static readonly DependencyProperty AllLicensesInformationProperty =
            DependencyProperty.Register("AllLicensesInformation", typeof(string),  typeof(ListLicensesDialog));

        /// <summary>
        /// The dependency property for the support information.
        /// </summary>
        public static readonly DependencyProperty SupportInformationProperty =
            DependencyProperty.Register("SupportInformation", typeof(string), typeof(ListLicensesDialog));

        /// <summary>
        /// The dependency property for <seealso cref="LicenseSupport"/>.
        /// </summary>
        public static readonly DependencyProperty LicenseSupportProperty =
            DependencyProperty.Register("LicenseSupport", typeof(LicenseSupportDO), typeof(ListLicensesDialog));

        /// <summary>
        /// The dependency property for displaying the license info.
        /// </summary>
        public static readonly DependencyProperty DisplayLicenseInfoProperty =
            DependencyProperty.Register("DisplayLicenseInfo", typeof(bool), typeof(ListLicensesDialog));

        /// <summary>
        /// The dependency property for <seealso cref="Settings"/>.
        /// </summary>
        public static readonly DependencyProperty SettingsProperty =
            DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(ListLicensesDialog));

        /// <summary>
        /// The dependency property for <seealso cref="ShowInfoMessage"/>.
        /// </summary>
        public static readonly DependencyProperty ShowInfoMessageProperty =
            DependencyProperty.Register("ShowInfoMessage", typeof(Visibility), typeof(ListLicensesDialog));

        /// <summary>
        /// Private, so the title can only be bound from this window and set through ServerName.
        /// </summary>
        private static readonly DependencyProperty ServerNameProperty =
           DependencyProperty.Register("ServerName", typeof(string), typeof(ListLicensesDialog));

        private readonly ServerId serverId;
        private readonly GridViewSorter sorter;
        private readonly ILicenseManagement licenseManagement;
        private readonly ICacheService cacheService;
        private readonly IServerInformationService serverInformationService;
        private IUserPermissionCache userPermissionCache;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListLicensesDialog"/> class.
        /// </summary>
        /// <param name="serverId">The id of the server which the dialog applies to</param>
        public ListLicensesDialog(ServerId serverId)
        {
            // Set the server that we operate on
            this.serverId = serverId;

            // Acquire the settings for the current window
            this.Settings = DialogSettingsFactory.Acquire<ListLicensesDialog>(
                () =>
                {
                    // Widths used only when no saved settings exist for this dialog; the names are
                    // the settings keys for the columns.
                    var defaultSettings = new DialogSettings<ListLicensesDialog>();
                    defaultSettings.Columns.Register("Key", 206, true);
                    defaultSettings.Columns.Register("Type", 92, true);
                    defaultSettings.Columns.Register("NumberOfCameras", 136, true);
                    defaultSettings.Columns.Register("TimeStamp", DefaultColumnWidths.DateAndTime, true);
                    defaultSettings.Columns.Register("GraceDate", DefaultColumnWidths.DateAndTime, true);

                    return defaultSettings;
                });

            this.licenseManagement = ServiceLocator.Get<ILicenseManagement>();
            this.cacheService = ServiceLocator.Get<ICacheService>();
            this.serverInformationService = ServiceLocator.Get<IServerInformationService>();

            // Starts with an empty view so the list binds to something before the first server
            // reply arrives.
            this.LicenseCollectionView = new ListCollectionView(
                new ObservableCollection<LicenseBaseDO>(new List<LicenseBaseDO>()));

            this.AllLicensesInformation = string.Empty;
            // Must run after the view is created so the ItemsSource binding finds a value on load.
            this.InitializeComponent();
            this.sorter = new GridViewSorter();
        }

        /// <summary>
        /// Gets or sets the status of licenses
        /// </summary>
        public LicenseStatusDO LicenseStatus { get; set; }

        /// <summary>
        /// Gets or sets the licensed collection view
        /// </summary>
        public CollectionView LicenseCollectionView
        {
            get { return (CollectionView)this.GetValue(LicenseCollectionViewProperty); }
            set { this.SetValue(LicenseCollectionViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the total number of licensed cameras in all licenses
        /// </summary>
        public string AllLicensesInformation
        {
            get { return (string)this.GetValue(AllLicensesInformationProperty); }
            set { this.SetValue(AllLicensesInformationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the license support
        /// </summary>
        public LicenseSupportDO LicenseSupport
        {
            get
            {
                return (LicenseSupportDO)this.GetValue(LicenseSupportProperty);
            }

            set
            {
                this.SetValue(LicenseSupportProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the dialogs settings.
        /// </summary>
        public IDialogSettings Settings
        {
            get
            {
                return (IDialogSettings)this.GetValue(SettingsProperty);
            }

            set
            {
                this.SetValue(SettingsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the visibility of the info message
        /// </summary>
        public Visibility ShowInfoMessage
        {
            get
            {
                return (Visibility)this.GetValue(ShowInfoMessageProperty);
            }

            set
            {
                this.SetValue(ShowInfoMessageProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the server
        /// </summary>
        public string ServerName
        {
            get { return (string)this.GetValue(ServerNameProperty); }
            set { this.SetValue(ServerNameProperty, value); }
        }

        /// <summary>
        /// Method that setup the sorter
        /// </summary>
        private void SetSorter()
        {
            // Binds the sorter to the view that exists now; since PopulateLicensesList later
            // replaces LicenseCollectionView, the sorter keeps the view it was given here.
            this.sorter.CollectionView = this.LicenseCollectionView;
            this.sorter.RegisterSortCombination(this.LicenseKeyColumn, "LicenseKey");
            this.sorter.RegisterSortCombination(this.LicenseTypeColumn, "LicenseType");
            this.sorter.RegisterSortCombination(this.CamerasSupportedColumn, "NumberOfCameras");
            this.sorter.RegisterSortCombination(this.InstallationDateColumn, "LicenseTimestampLocal");
            this.sorter.RegisterSortCombination(this.ExpiryGraceDateColumn, "ExpiresGraceLocal");
            // Sorting first by IsGrace keeps each grace group together so the grouping below does
            // not split it.
            this.sorter.PrimaryProperty = "IsGrace";
            this.sorter.SetSecondaryItem(this.InstallationDateColumn);
            // Sorts by installation date when the window opens.
            this.sorter.PerformSort(this, this.InstallationDateColumn);
        }

        /// <summary>
        /// Method that setup the grouper
        /// </summary>
        private void SetLicenseGrouper()
        {
            // Regrouping must follow every reload, because each reload builds a new view with no
            // groups.
            var view = CollectionViewSource.GetDefaultView(this.LicenseCollectionView);

            // Clear the default grouping
            view.GroupDescriptions.Clear();

            // Register the category grouping
            view.GroupDescriptions.Add(
                new PropertyGroupDescription(
                    "IsGrace",
                    new IsGraceToGroupConverter(),
                    StringComparison.CurrentCulture));

            // now check if isGrace is one, and then set selected item
            if (view.Groups.Count > 0 && ((CollectionViewGroup)view.Groups[0]).Name.Equals(Properties.Resources.License_GroupGrace))
            {
                // Groups.Count greater than zero means the group has at least one item, so
                // Items[0] exists. This preselects the first grace license so Properties opens
                // grace activation at once.
                this.ListViewLicenses.SelectedItem = ((CollectionViewGroup)view.Groups[0]).Items[0];
            }
            else if (view.Groups.Count > 1 && ((CollectionViewGroup)view.Groups[1]).Name.Equals(Properties.Resources.License_GroupGrace))
            {
                this.ListViewLicenses.SelectedItem = ((CollectionViewGroup)view.Groups[1]).Items[0];
            }
        }

        /// <summary>
        /// Method that execute add license
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void ExecuteAddLicense(object sender, ExecutedRoutedEventArgs e)
        {
            // ExecuteAddLicense is bound only to the New command, though the log text also names a
            // double click.
            Log.Info("ControlEvent - User clicked Add button or double click in the list");

            var dialog = new RegisterActivateFormDialog(this.serverId)
            {
                Owner = this,
                ServerName = this.ServerName
            };
            if (dialog.ShowDialog() == true)
            {
                // Reloads only when the dialog reports success; the task is not awaited, so any
                // failure goes to FailOnFaulted.
                this.UpdateWindowAsync().FailOnFaulted();
            }
        }

        /// <summary>
        /// Method that execute show license info
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event arguments.</param>
        private void ExecuteShowLicenseInfo(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - User clicked Properties / Grace activation button or double click on one element of the list");

            // The selection, not the sender, decides which license is shown.
            this.OnShow(this.ListViewLicenses.SelectedItem, null);
        }

        /// <summary>
        /// Event for handling show selected license popup
        /// </summary>
        /// <param name="sender">The onject containing the event</param>
        /// <param name="e">incoming event</param>
        private void OnShow(object sender, MouseButtonEventArgs e)
        {
            // Nothing is shown for a missing or implicit license
            var currentLicenses = this.ListViewLicenses.SelectedItem as LicenseBaseDO;
            // Implicit licenses have no dialog; this check matches CanExecuteShow, so the button
            // and a double click agree.
            if (currentLicenses == null || currentLicenses.IsImplicitLicense)
            {
                return;
            }

            // check is this a grace activation button or properties button
            if (currentLicenses.IsGrace)
            {
                var keyDO = currentLicenses as KeyLicenseDO;
                if (keyDO == null)
                {
                    // Only key licenses can be in grace; any other grace license is treated as
                    // invalid data.
                    throw new ArgumentException("Must be key license");
                }

                // grace activation
                Log.Info("ControlEvent - Button is Grace Activation");

                this.ShowEndLicenceDialog(keyDO);
            }
            else
            {
                Log.Info("ControlEvent - Button is Properties");

                // properties
                this.ShowLicenseInformationDialog(currentLicenses);
            }
        }

        /// <summary>
        /// Event for handling sort on column
        /// </summary>
        /// <param name="sender">The onject containing the event</param>
        /// <param name="e">incoming event</param>
        private void OnColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - User clicked on a column header");

            // OriginalSource may be something other than a header, such as a click inside a row,
            // in which case null is passed to the sorter.
            this.sorter.PerformSort(this, e.OriginalSource as GridViewColumnHeader);
        }

        private void CanExecuteShow(object sender, CanExecuteRoutedEventArgs e)
        {
            var canExecute = false;
            if (this.ListViewLicenses != null)
            {
                var currentLicenses = this.ListViewLicenses.SelectedItem as LicenseBaseDO;
                // Same rule as OnShow, so the Properties button is disabled exactly when OnShow
                // would do nothing.
                canExecute = currentLicenses != null && !currentLicenses.IsImplicitLicense;
            }

            e.CanExecute = canExecute;
            // Handled stops the query from reaching outer command bindings.
            e.Handled = true;
        }

        /// <summary>
        /// Method thats shows a license dialog
        /// </summary>
        /// <param name="license">license object</param>
        /// <returns>true if license info succeed</returns>
        private bool? ShowLicenseInformationDialog(LicenseBaseDO license)
        {
            var dialog = new LicenseInformationDialog
            {
                License = license,
                Owner = this
            };

            return dialog.ShowDialog();
        }

        /// <summary>
        /// Method for showing the grace dialog
        /// </summary>
        /// <param name="license">license object</param>
        private void ShowEndLicenceDialog(KeyLicenseDO license)
        {
            var dialog = new GraceDialog(this.serverId)
            {
                Owner = this,
                License = license,
                LicenseStatus = this.LicenseStatus,
                ServerName = this.serverInformationService.TryGetServerInformation(this.serverId).Name
            };

            dialog.UseAsEndDialog();

            if (dialog.ShowDialog() == true)
            {
                this.UpdateWindowAsync().FailOnFaulted();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Not awaited: SetSorter runs against the initial empty view while the licenses load.
            this.UpdateWindowAsync().FailOnFaulted();
            this.SetSorter();
            WindowHelper.SetupResizing(this);

            // An unbounded height lets the list grow when the window is resized.
            this.ListViewLicenses.MaxHeight = double.PositiveInfinity;
            this.InfoBorderControl.InfoTextMaxWidth = double.PositiveInfinity;
            this.userPermissionCache = this.cacheService.GetCache<IUserPermissionCache>(this.serverId);
        }

        private async Task UpdateWindowAsync()
        {
            // Clearing first drops the old support data while the request is pending.
            this.LicenseSupport = null;
            this.LicenseSupport = DtoDOConverter.ConvertToDO(
                await this.licenseManagement.GetLicenseSupportAsync(this, this.serverId));
            // A null result leaves the previous list and totals shown.
            if (this.LicenseSupport != null)
            {
                this.PopulateLicensesList(this.LicenseSupport.Licenses);
                this.PopulateAllLicensesInformation(this.LicenseSupport.NumberOfLicensedCameras, this.LicenseSupport.RealNumberOfLicensedCameras);
            }
        }

        private void PopulateAllLicensesInformation(int numberOfLicensedCameras, int realNumberOfLicensedCameras)
        {
            // When the real count exceeds the licensed count, both are shown, for example 10
            // licensed and 12 real uses the excess text with 10 and 12.
            if (realNumberOfLicensedCameras > numberOfLicensedCameras)
            {
                this.AllLicensesInformation = string.Format(CultureInfo.CurrentCulture, Properties.Resources.License_LicensedCamerasTextExcess, numberOfLicensedCameras, realNumberOfLicensedCameras);
            }
            else
            {
                this.AllLicensesInformation = string.Format(CultureInfo.CurrentCulture, Properties.Resources.License_LicensedCamerasText, numberOfLicensedCameras);
            }
        }

        private void PopulateLicensesList(IList<LicenseBaseDO> licensesDo)
        {
            if (licensesDo != null)
            {
                // A new view replaces the bound one instead of editing it, so grouping has to be
                // applied again afterwards.
                this.LicenseCollectionView =
                    new ListCollectionView(new ObservableCollection<LicenseBaseDO>(licensesDo));
            }
            else
            {
                this.LicenseCollectionView = new ListCollectionView(new ObservableCollection<LicenseBaseDO>());
            }

            this.SetLicenseGrouper();
        }
    }
}
