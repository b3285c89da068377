namespace Client.Configuration.LicenseNew.Private
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for OfflineLicensingControl.xaml.
    /// </summary>
    public partial class OfflineLicensingControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OfflineLicensingControl"/> class.
        /// </summary>
        public OfflineLicensingControl()
        {
            // Loads the markup, which declares no content of its own.
            this.InitializeComponent();
        }
    }
}
