/*
 * Code-behind for a WPF user control that only loads its XAML content through InitializeComponent.
 */
using Client.Properties;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Server.General
{
    public partial class ServerBodyWornControl : UserControl
    {
        public ServerBodyWornControl()
        {
            InitializeComponent();
        }
    }
}
