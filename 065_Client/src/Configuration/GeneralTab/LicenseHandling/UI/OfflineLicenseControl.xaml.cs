namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OfflineLicenseControl.xaml
    /// </summary>
    public partial class OfflineLicenseControl : UserControl
    {
        /// <summary>
        /// Default constructor for <see cref="OfflineLicenseControl"/>
        /// </summary>
        public OfflineLicenseControl()
        {
            // Loads the XAML-defined layout; the control has no logic of its own beyond this.
            this.InitializeComponent();
        }
    }
}
