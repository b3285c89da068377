namespace Client.Configuration.Server.License.UI
{
    using System.Windows;
    using Client.Configuration.Server.License.Data;

    /// <summary>
    /// Shows the details of one licence of the licence list; nothing in it can be changed.
    /// </summary>
    public partial class LicenseInformationDialog : Window
    {
        public static readonly DependencyProperty LicenseProperty =
            DependencyProperty.Register("License", typeof(LicenseBaseDO), typeof(LicenseInformationDialog));

        public LicenseInformationDialog()
        {
            this.InitializeComponent();
        }

        public LicenseBaseDO License
        {
            get { return (LicenseBaseDO)this.GetValue(LicenseProperty); }
            set { this.SetValue(LicenseProperty, value); }
        }
    }
}
