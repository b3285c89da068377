/*
 * Code-behind for the absolute focus user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Views.Cameras.Modules.Live.Private.Onvif {
    /// <summary>
    /// Interaction logic for AbsoluteFocusControl.xaml
    /// </summary>
    public partial class AbsoluteFocusControl : UserControl {
        public AbsoluteFocusControl() {
            InitializeComponent();
        }
    }
}
