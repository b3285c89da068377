/*
 * Code-behind for the ready-to-install control, which only loads its XAML-defined content when
 * constructed.
 */
using Client.Common;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.Acap.Private.UI.ReadyToInstall
{
    /// <summary>
    /// Interaction logic for ReadyToInstallControl.xaml
    /// </summary>
    public partial class ReadyToInstallControl : UserControl
    {
        public ReadyToInstallControl()
        {
            InitializeComponent();
        }
    }
}
