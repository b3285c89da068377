/*
 * Code-behind for the continuous focus user control, which only loads the content defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace Client.Views.Cameras.Modules.Live.Private.Onvif {
    /// <summary>
    /// Interaction logic for ContinuousFocusControl.xaml
    /// </summary>
    public partial class ContinuousFocusControl : UserControl {
        public ContinuousFocusControl() {
            InitializeComponent();
        }
    }
}
