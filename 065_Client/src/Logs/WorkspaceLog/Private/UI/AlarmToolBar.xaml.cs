/*
 * Toolbar whose code does nothing beyond loading its XAML-defined content.
 */
using System.Windows.Controls;

namespace Client.Logs.WorkspaceLog.Private.UI
{
    public partial class AlarmToolBar : ToolBar
    {
        public AlarmToolBar()
        {
            InitializeComponent();
        }
    }
}
