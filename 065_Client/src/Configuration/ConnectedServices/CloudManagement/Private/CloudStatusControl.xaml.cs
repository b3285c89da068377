/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Configuration.ConnectedServices.CloudManagement.Private
{
    /// <summary>
    ///     Interaction logic for CloudStatusControl.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1060:MovePInvokesToNativeMethodsClass", Justification = "No need for native methods.")]
    // ReSharper disable once UnusedMember.Global
    public partial class CloudStatusControl : UserControl
    {
        public CloudStatusControl()
        {
            // Builds the control's elements from the XAML; without this call the control stays
            // empty.
            InitializeComponent();
        }
    }
}
