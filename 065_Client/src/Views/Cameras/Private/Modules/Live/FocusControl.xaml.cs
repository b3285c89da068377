/*
 * Code-behind for the focus control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public partial class FocusControl : UserControl
    {
        public FocusControl()
        {
            InitializeComponent();
        }
    }
}
