using System.Diagnostics.CodeAnalysis;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public partial class DropAreaWindow
    {
        /// <summary>
        /// Window shown on a free screen while a view is dragged, acting as a drop target.
        /// </summary>
        public DropAreaWindow()
        {
            InitializeComponent();
        }
    }
}
