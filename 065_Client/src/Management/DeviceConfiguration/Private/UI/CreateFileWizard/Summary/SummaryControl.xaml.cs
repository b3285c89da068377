/*
 * Code-behind for the summary user control; its constructor does nothing but load the XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard.Summary
{
    /// <summary>
    /// Interaction logic for SummaryControl.xaml
    /// </summary>
    internal partial class SummaryControl : UserControl
    {
        public SummaryControl()
        {
            InitializeComponent();
        }
    }
}
