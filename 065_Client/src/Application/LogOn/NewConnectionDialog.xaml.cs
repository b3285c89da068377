namespace Client.Application.LogOn
{
    using System.Windows;
    using System.Windows.Input;
    using Client.Common.RenderWindow;

    /// <summary>
    /// Interaction logic for NewConnectionDialog.xaml
    /// </summary>
    public partial class NewConnectionDialog : ChromeWindow
    {
        public NewConnectionDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sizing and focus are set on Loaded, once the named controls exist. Height follows the
        /// content while width keeps its layout value.
        /// </summary>
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            this.SizeToContent = SizeToContent.Height;
            this.RadioButtonRemoteServer.IsChecked = true;
            FocusManager.SetFocusedElement(this, this.ComboBoxServers);
        }
    }
}
