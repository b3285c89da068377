/*
 * Code-behind for the add-network-disk dialog; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    /// <summary>
    /// Interaction logic for AddNetworkDiskDialog.xaml
    /// </summary>
    public partial class AddNetworkDiskDialog
    {
        public AddNetworkDiskDialog()
        {
            InitializeComponent();
        }
    }
}
