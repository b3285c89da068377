/*
 * Code-behind for the usage dialog, a ChromeWindow whose constructor only loads its XAML-defined
 * content through InitializeComponent.
 */
using Client.Common.RenderWindow;
using System.Windows;
using System.Windows.Controls;

namespace Client.Application.SecureRemoteAccessV2
{
    /// <summary>
    /// Interaction logic for SecureRemoteAccessV2UsageDialog.xaml
    /// </summary>
    public partial class SecureRemoteAccessV2UsageDialog : ChromeWindow
    {
        public SecureRemoteAccessV2UsageDialog()
        {
            this.InitializeComponent();
        }
    }
}
