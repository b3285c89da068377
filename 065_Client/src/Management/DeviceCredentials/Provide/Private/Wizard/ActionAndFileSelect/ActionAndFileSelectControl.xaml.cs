/*
 * Code-behind for the method and CSV file selection page of the provide-credentials wizard; it
 * only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.ActionAndFileSelect
{
    internal partial class ActionAndFileSelectControl : UserControl
    {
        public ActionAndFileSelectControl ()
        {
            InitializeComponent();
        }
    }
}
