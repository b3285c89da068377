namespace Client.Configuration.Server.IncidentReport
{
    using System.Windows;
    using System.Windows.Controls;
    using Client.Common.UI.Controls.SecurePassword;

    /// <summary>Interaction logic for IncidentReportConfigurationView.xaml</summary>
    public partial class IncidentReportConfigurationView : UserControl
    {
        /// <summary>
        /// This only loads the controls declared in the XAML.
        /// </summary>
        public IncidentReportConfigurationView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands a typed password to the secure password view model the box shows (the network share's, the
        /// signature's or its confirmation); a typed password replaces the stored one the box stood for.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is PasswordBox { DataContext: ISecurePasswordBoxViewModel viewModel } passwordBox)
            {
                viewModel.IsShowingDummyPassword = false;
                viewModel.Password = passwordBox.Password;
            }
        }
    }
}
