/*
 * Code-behind for the action and file selection page, which only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.ActionAndFileSelect
{
    internal partial class ActionAndFileSelectControl : UserControl
    {
        public ActionAndFileSelectControl()
        {
            InitializeComponent();
        }
    }
}
