/*
 * Code-behind for a WPF user control whose content comes entirely from its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Client.Common.Cache.BodyWornMetadata
{
    /// <summary>
    ///     Interaction logic for BodyWornMetadataToolTipView.xaml
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1060:MovePInvokesToNativeMethodsClass", Justification = "No need for native methods.")]
    // ReSharper disable once UnusedMember.Global
    public partial class BodyWornMetadataToolTipView : UserControl
    {
        public BodyWornMetadataToolTipView()
        {
            // Builds the control's elements from the XAML; without this call the control stays
            // empty.
            InitializeComponent();
        }
    }
}
