namespace ServiceControl.UI.Certificate
{
    /// <summary>
    /// Interaction logic for PreviewCertificateDialogView.xaml
    /// </summary>
    public partial class PreviewCertificateDialogView
    {
        /// <summary>
        /// Creates the window from its XAML.
        /// </summary>
        public PreviewCertificateDialogView()
        {
            InitializeComponent();
        }
    }
}
