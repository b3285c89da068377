/*
 * Code-behind for the replace-device result control; its constructor only loads the layout defined
 * in XAML.
 */
using System.Windows.Controls;

namespace Client.Application.Tasks.Private.TaskResults.Replace
{
    /// <summary>
    /// Interaction logic for ReplaceDeviceControl.xaml.
    /// </summary>
    public partial class ReplaceDeviceControl : UserControl
    {
        public ReplaceDeviceControl()
        {
            InitializeComponent();
        }
    }
}
