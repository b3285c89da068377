/*
 * Code-behind for the overview view; its constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Servers.Private
{
    /// <summary>
    /// Interaction logic for OverviewControl.xaml
    /// </summary>
    internal partial class OverviewControl : UserControl
    {
        public OverviewControl()
        {
            InitializeComponent();
        }
    }
}
