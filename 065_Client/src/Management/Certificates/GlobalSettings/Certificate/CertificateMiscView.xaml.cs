/*
 * Code-behind for the miscellaneous certificate settings view that only builds its XAML-defined
 * component tree.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.Certificates.GlobalSettings.Certificate
{
    public partial class CertificateMiscView : UserControl
    {
        public CertificateMiscView()
        {
            InitializeComponent();
        }
    }
}
