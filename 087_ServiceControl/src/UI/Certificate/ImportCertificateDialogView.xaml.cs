namespace ServiceControl.UI.Certificate
{
    using System.Windows;

    public partial class ImportCertificateDialogView : Window
    {
        /// <summary>
        /// Code-behind only loads the XAML.
        /// </summary>
        public ImportCertificateDialogView()
        {
            InitializeComponent();
        }
    }
}
