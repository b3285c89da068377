namespace Client.Management.Certificate.Inventory
{
    /// <summary>
    /// Interaction logic for CertificateDetailsDialog.xaml
    /// </summary>
    public partial class CertificateDetailsDialog
    {
        /// <summary>
        /// Code-behind only; the list of fields comes from the view model set as the window's
        /// DataContext.
        /// </summary>
        public CertificateDetailsDialog()
        {
            InitializeComponent();
        }
    }
}
