/*
 * Code-behind for the tab host control; its constructor does nothing but load the XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Configure
{
    /// <summary>
    /// Interaction logic for SelectTabControl.xaml
    /// </summary>
    internal partial class SelectTabControl : UserControl
    {
        public SelectTabControl()
        {
            InitializeComponent();
        }
    }
}
