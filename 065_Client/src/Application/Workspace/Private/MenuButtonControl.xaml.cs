using System.Windows.Controls;

namespace Client.Application.Workspace.Private
{
    /// <summary>
    /// The application menu button of the workspace container; Alt moves the focus to it and back
    /// (MenuButtonBehavior), and the container's command opens its context menu.
    /// </summary>
    public partial class MenuButtonControl : UserControl
    {
        public MenuButtonControl()
        {
            InitializeComponent();
        }
    }
}
