/*
 * Dialog window built from its XAML by InitializeComponent; ShowAdmExtendDialogCommand shows it
 * with an AdmExtendDialogViewModel.
 */
using System.Windows;
using Client.Common.RenderWindow;

namespace Client.Application.ApplicationWindow.Private.Acm.AdmExtendDialog
{
    /// <summary>
    /// Interaction logic for AdmExtendDialog.xaml
    /// </summary>
    public partial class AdmExtendDialog : ChromeWindow
    {
        public AdmExtendDialog()
        {
            InitializeComponent();
        }
    }
}
