/*
 * Code-behind that only loads the XAML markup of the focus control.
 */
using System.Windows.Controls;

namespace Client.Views.Cameras.Modules.Live.Private
{
    public partial class FocusControl : UserControl
    {
        public FocusControl()
        {
            InitializeComponent();
        }
    }
}
