/*
 * Code-behind for the generic certificate help dialog; its constructor only runs
 * InitializeComponent to build the XAML-defined view.
 */
using System.Windows;

namespace Client.Common.Certificates.Private.UI.Generic
{
    public partial class CertificateGenericHelpDialogView
    {
        public CertificateGenericHelpDialogView()
        {
            InitializeComponent();
        }
    }
}
