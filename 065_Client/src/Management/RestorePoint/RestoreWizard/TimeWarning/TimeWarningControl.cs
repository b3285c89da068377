namespace Client.Management.RestorePoint.RestoreWizard.TimeWarning
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using System.Diagnostics.CodeAnalysis;

    using Client.Configuration.Application.Settings.DialogConfiguration;

    #endregion

    /// <summary>
    /// Interaction logic for TimeWarningControl.xaml
    /// </summary>
    public partial class TimeWarningControl
    {
        /// <summary>
        /// Settings property.
        /// </summary>
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(TimeWarningControl));

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeWarningControl"/> class.
        /// </summary>
        public TimeWarningControl()
        {
            // Settings are acquired before InitializeComponent, so the XAML bindings already have
            // a value when the control loads.
            this.Settings = DialogSettingsFactory.Acquire<TimeWarningControl>(CreateDialogSettings);
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the display settings of this user control.
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        private IDialogSettings Settings
        {
            get { return (IDialogSettings)this.GetValue(SettingsProperty); }
            set { this.SetValue(SettingsProperty, value); }
        }

        /// <summary>
        /// Creates the dialog settings.
        /// </summary>
        /// <returns>The dialog settings.</returns>
        private static DialogSettings CreateDialogSettings()
        {
            var settings = new DialogSettings();

            // The column names must match those the XAML binds to.
            settings.Register("TimeStamp", DefaultColumnWidths.DateAndTime, true);
            settings.Register("Description", DefaultColumnWidths.RestorePointDescription, true);

            return settings;
        }
    }
}
